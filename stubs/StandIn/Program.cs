// Stand-in for the servers that the worker calls: the master API (/master/), the ZalleTia Suite
// (/suite/), the e-commerce API (/ecommerce/) and Veltavia (/veltavia/). It is none of them: it
// only answers every endpoint of src/appsettings.json with the fixed example answers in
// mappings/ and records each request, which GET /__admin/requests lists.
using System;
using System.IO;
using System.Linq;
using System.Threading;
using WireMock.Server;
using WireMock.Settings;

string url = args.Length > 0 ? args[0] : "http://127.0.0.1:5080";

var server = WireMockServer.Start(new WireMockServerSettings
{
    Urls = new[] { url },
    StartAdminInterface = true,
    // The suite's person equivalences are a GET with a JSON body.
    AllowBodyForAllHttpMethods = true
});
server.ReadStaticMappings(Path.Combine(AppContext.BaseDirectory, "mappings"));

Console.WriteLine($"Stand-in escuchando en {url} con {server.Mappings.Count()} respuestas. Peticiones recibidas: {url}/__admin/requests");
Thread.Sleep(Timeout.Infinite);
