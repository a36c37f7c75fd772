/*
 * Builds a test fixture that starts an in-process WireMock server, loads its JSON mappings, and
 * builds the program's host with each configured service base URL rewritten to a path prefix on
 * that server. Tests can add canned responses with Answer, run a Quartz job by type name, then
 * inspect recorded requests and logged errors. The server starts first because its URL feeds the
 * configuration the host is built from.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Logging.Testing;
using Quartz;
using WireMock;
using WireMock.RequestBuilders;
using WireMock.ResponseBuilders;
using WireMock.Server;
using WireMock.Settings;

namespace WorkerServiceZalleTia.Tests
{
    /// <summary>
    /// An in-process WireMock server loaded with the stand-in's mapping files, and the program's
    /// own host (Program.CreateHostBuilder) with every base URL pointed at it.
    /// </summary>
    public sealed class StandIn : IDisposable
    {
        public WireMockServer Server { get; }
        public IHost Host { get; }

        public StandIn(Dictionary<string, string> settings = null)
        {
            Server = WireMockServer.Start(new WireMockServerSettings { AllowBodyForAllHttpMethods = true });
            // Mapping files are read from a "mappings" folder in the test output directory.
            Server.ReadStaticMappings(Path.Combine(AppContext.BaseDirectory, "mappings"));
            string url = Server.Url;
            var config = new Dictionary<string, string>
            {
                ["Logging:FilePath"] = "",
                ["Servicios:ApiMaster:UrlBase"] = url + "/master/",
                ["Servicios:ECommerceAPI:UrlBase"] = url + "/ecommerce/",
                ["Servicios:ZalleTiaSuite:UrlBase"] = url + "/suite/",
                ["iDocCarAPI:ServiceApiMaster:UrlBase"] = url + "/master/",
                ["iDocCarAPI:ZalleTiaSuite:UrlBase"] = url + "/suite/",
                ["Veltavia:UrlVeltavia"] = url + "/veltavia/api/layouts",
                ["Veltavia:ServiceApiMasterZalletia:ServiceAPI"] = url + "/master/",
                ["Veltavia:ZalletiaSuite:UrlBprosuite"] = url + "/suite/",
            };
            // Caller settings are applied after the defaults, so a matching key replaces the
            // default URL; a null dictionary leaves the defaults as they are.
            foreach (var setting in settings ?? new Dictionary<string, string>())
            {
                config[setting.Key] = setting.Value;
            }
            // The in-memory configuration is added after the program's own sources, so its values
            // take precedence. The content root is the test output directory, so appsettings files
            // are looked up there.
            Host = Program.CreateHostBuilder(new string[0])
                .UseContentRoot(AppContext.BaseDirectory)
                .ConfigureAppConfiguration(c => c.AddInMemoryCollection(config))
                .ConfigureLogging(l => l.AddFakeLogging())
                .Build();
        }

        /// <summary>Answers method + path with the test's own JSON, ahead of the stand-in's answer.</summary>
        public void Answer(string method, string path, string json, int status = 200, Func<IRequestBuilder, IRequestBuilder> match = null)
        {
            var request = Request.Create().WithPath(path).UsingMethod(method);
            // WireMock tries lower priority values first, so -1 matches ahead of mappings at the
            // default priority.
            Server.Given(match == null ? request : match(request)).AtPriority(-1)
                .RespondWith(Response.Create().WithStatusCode(status).WithBody(json));
        }

        /// <summary>Creates the job in its own scope, as Quartz's DI job factory does, and runs it.</summary>
        public async Task RunJob(string name)
        {
            // Single throws if no type, or more than one type, in the program assembly has this
            // name.
            Type type = typeof(Program).Assembly.GetTypes().Single(t => t.Name == name);
            using var scope = Host.Services.CreateScope();
            var job = (IJob)ActivatorUtilities.CreateInstance(scope.ServiceProvider, type);
            await job.Execute(null);
        }

        /// <summary>The requests received so far, oldest first.</summary>
        public List<IRequestMessage> Requests =>
            Server.LogEntries.Select(e => e.RequestMessage).OrderBy(r => r.DateTime).ToList();

        /// <summary>The messages logged as errors so far.</summary>
        public IEnumerable<string> Errors =>
            Host.Services.GetFakeLogCollector().GetSnapshot().Where(r => r.Level == LogLevel.Error).Select(r => r.Message);

        /// <summary>
        /// Header names are compared without regard to case. A missing header yields a default pair
        /// whose Value is null, so the result is null.
        /// </summary>
        public static string Header(IRequestMessage request, string name) =>
            request.Headers.FirstOrDefault(h => string.Equals(h.Key, name, StringComparison.OrdinalIgnoreCase)).Value?.FirstOrDefault();

        /// <summary>"METHOD /path?query header" for sequence assertions.</summary>
        public static string Line(IRequestMessage request, string header) =>
            request.Method + " " + request.Path + (string.IsNullOrEmpty(request.RawQuery) ? "" : request.RawQuery) + " " + Header(request, header);

        public void Dispose()
        {
            // The host is disposed before the server is stopped.
            Host.Dispose();
            Server.Stop();
        }
    }
}
