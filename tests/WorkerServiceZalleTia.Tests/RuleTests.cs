/*
 * Covers the failure branches of the jobs and services by overriding single StandIn answers, some
 * matched to one dealer's header or one request body, and then checking which requests followed.
 * Some tests run a whole job; others resolve one service, or ConfigManager, from a scope of the
 * host and call it directly. Most checks assert that a failure for one dealer, query or step
 * leaves out the calls that depend on it while the rest still go out.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Extensions.DependencyInjection;
using WorkerServiceZalleTia.Configuration;
using WorkerServiceZalleTia.Interfaces;
using Xunit;
using static WorkerServiceZalleTia.Tests.StandIn;

namespace WorkerServiceZalleTia.Tests
{
    /// <summary>The rules, branches and error paths that the jobs rest on.</summary>
    public class RuleTests
    {
        [Theory]
        [InlineData("Caracteristica", "/api/UnidadMedida/")]
        [InlineData("UnidadMedida", "/api/Producto/")]
        public async Task SincronizaProductoJob_AFailedConfirmationStopsTheStepsAfterIt(string failing, string skipped)
        {
            using var s = new StandIn();
            // Only the named catalogue's confirmation is refused; the other steps keep their
            // default answers.
            s.Answer("POST", $"/master/api/{failing}/ConfirmarSincronizacion", "{\"Success\":false}");

            await s.RunJob("SincronizaProductoJob");

            Assert.Contains(s.Requests, r => r.Path == $"/master/api/{failing}/ConfirmarSincronizacion");
            // A refused characteristics confirmation skips units and products; a refused units
            // confirmation skips products. Products are never reached in either case.
            Assert.DoesNotContain(s.Requests, r => r.Path.Contains(skipped) || r.Path.Contains("/api/Producto/"));
        }

        [Fact]
        public async Task SincronizadorPersonaJob_ConfirmsNoPersonTheSuiteRefused()
        {
            using var s = new StandIn();
            // The suite answers 500 to modification and removal, so persons 1002 and 1004 go
            // unconfirmed while the matched equivalence 1003 is still confirmed.
            s.Answer("POST", "/suite/api/Persona/ModificarPersona", "{}", 500);
            s.Answer("POST", "/suite/api/Persona/BajaPersona", "{}", 500);

            await s.RunJob("SincronizadorPersonaJob");

            var confirmed = s.Requests.Where(r => r.Path == "/master/api/Persona/PersonaSincronizada")
                .SelectMany(r => Newtonsoft.Json.Linq.JArray.Parse(r.Body).Select(p => (int)p["idpersonaexterno"]));
            Assert.DoesNotContain(1002, confirmed);
            Assert.DoesNotContain(1004, confirmed);
            Assert.Contains(1003, confirmed);
        }

        [Fact]
        public async Task VeltaviaJob_SkipsAClientWhoseParametersFail()
        {
            using var s = new StandIn();
            // Only DEALER01's parameters request is refused.
            s.Answer("GET", "/master/api/Veltavia/GetParametros", "{\"Success\":false,\"Errors\":[\"Cliente inactivo\"]}",
                match: r => r.WithHeader("IdDealer", "DEALER01"));

            using var scope = s.Host.Services.CreateScope();
            // EnvioVeltavia is built from the scope's services and given ConfigManager directly.
            var envio = ActivatorUtilities.CreateInstance<EnvioVeltavia>(scope.ServiceProvider);
            await envio.IniciarProcesamiento(scope.ServiceProvider.GetRequiredService<ConfigManager>());

            var repo = s.Requests.Where(r => r.Path == "/suite/api/RepositorioConsultas/ObtenerConsultas").ToList();
            // DEALER02 still reaches the repository once, and DEALER01 makes no call past its
            // parameters.
            Assert.Single(repo);
            Assert.Contains("\"IdDealer\":\"DEALER02\"", repo[0].Body);
            Assert.DoesNotContain(s.Requests, r => Header(r, "IdDealer") == "DEALER01" && r.Path != "/master/api/Veltavia/GetParametros");
        }

        [Fact]
        public async Task VeltaviaJob_AFailingQueryLeavesTheOthersSent()
        {
            using var s = new StandIn();
            s.Answer("POST", "/suite/api/RepositorioConsultas/ObtenerConsultas",
                "{\"success\":true,\"data\":[{\"clave\":\"NOEXISTE\"},{\"clave\":\"CARTER\"},{\"clave\":\"PEDIDO\"},{\"clave\":\"MACC\"}]}");
            s.Answer("POST", "/master/api/Veltavia/ProcesadorConsultas", "{\"Success\":false,\"Errors\":[\"Sin conexion\"]}",
                match: r => r.WithBody(b => b.Contains("CARTER")));
            s.Answer("POST", "/master/api/Veltavia/ProcesadorConsultas", "{\"Success\":true,\"Data\":{\"countRows\":7,\"error\":\"Tiempo agotado\"}}",
                match: r => r.WithBody(b => b.Contains("PEDIDO")));

            using var scope = s.Host.Services.CreateScope();
            var response = await scope.ServiceProvider.GetRequiredService<IRepositorioConsultasService>().ObtenerConsultas(
                scope.ServiceProvider.GetRequiredService<ConfigManager>(), "CLI001", "DEALER01", "key", "secret", new List<string> { "MACC" });

            // Each query's outcome is read back from the returned data, where the workers left it.
            var byClave = response.data.ToDictionary(c => c.clave);
            Assert.Contains("NOEXISTE", byClave["NOEXISTE"].error);
            Assert.Equal("Sin conexion", byClave["CARTER"].error);
            Assert.Equal("Tiempo agotado", byClave["PEDIDO"].error);
            // PEDIDO keeps its row count even though its result reports an error.
            Assert.Equal(7, byClave["PEDIDO"].countRows);
            Assert.Null(byClave["MACC"].error);
            // MACC's default answer reports 150 paginated rows, which at a page size of 100 makes
            // two pages.
            Assert.Equal(150, byClave["MACC"].countRows);
            Assert.True(byClave["MACC"].paginado);
            // An unknown layout never reaches the processor.
            Assert.DoesNotContain(s.Requests, r => r.Body?.Contains("NOEXISTE") == true && r.Path.Contains("ProcesadorConsultas"));
            // Only MACC's two pages reach Veltavia.
            Assert.Equal(new[] { "MACC", "MACC" }, s.Requests.Where(r => r.Path == "/veltavia/api/layouts")
                .Select(r => (string)Newtonsoft.Json.Linq.JObject.Parse(r.Body)["name"]));
        }

        /// <summary>
        /// The empty answer takes a different shape for each job: a bare array, an object with an
        /// empty resultado, or data that is null or empty.
        /// </summary>
        [Theory]
        [InlineData("AutoDocumentJob", "GetUploadCharge", "[]")]
        [InlineData("DocumentoGenericoJob", "GetUploadExternalFile", "[]")]
        [InlineData("RemoveInvoiceJob", "GetRemoveInvoiced", "[]")]
        [InlineData("CancelacionPrePedidosJob", "GetAutoCancel", "[]")]
        [InlineData("CancelacionAnticipoJob", "GetCredit", "{\"resultado\":[]}")]
        [InlineData("AgregarUnidadExpedienteJob", "GetPurchaseDMS", "{\"data\":null}")]
        [InlineData("ExtraerExpedientesActualizarJob", "GetUpdateDMS", "{\"data\":[]}")]
        public async Task IDocCarJob_SendsNothingOnWhenTheMasterListsNothing(string job, string list, string empty)
        {
            using var s = new StandIn();
            s.Answer("GET", "/master/api/iDocCar/" + list, empty);

            await s.RunJob(job);

            // && binds tighter than ||, so this forbids any suite call and any master POST, while
            // still allowing the master GET of the list.
            Assert.DoesNotContain(s.Requests, r => r.Path.StartsWith("/suite/api") || r.Path.StartsWith("/master/api") && r.Method == "POST");
        }

        [Theory]
        [InlineData("AutoDocumentJob", "GetUploadCharge", "IdDealer")]
        [InlineData("DocumentoGenericoJob", "GetUploadExternalFile", "IdDealer")]
        [InlineData("RemoveInvoiceJob", "GetRemoveInvoiced", "IdDealer")]
        [InlineData("CancelacionPrePedidosJob", "GetAutoCancel", "IdDealer")]
        [InlineData("CancelacionAnticipoJob", "GetCredit", "IdDealer")]
        [InlineData("AgregarUnidadExpedienteJob", "GetPurchaseDMS", "idDistribuidor")]
        [InlineData("ExtraerExpedientesActualizarJob", "GetUpdateDMS", "idDistribuidor")]
        public async Task IDocCarJob_ADealerWhoseListFailsLeavesTheNextOneSent(string job, string list, string header)
        {
            using var s = new StandIn();
            // DEALER01's list is cut off mid-JSON, so reading it fails for that dealer only.
            s.Answer("GET", "/master/api/iDocCar/" + list, "{\"data\":", match: r => r.WithHeader(header, "DEALER01"));

            await s.RunJob(job);

            // No request names DEALER01's unit OU001, DEALER02 still reaches the suite with OU002,
            // and the failure is logged with the job error message.
            Assert.DoesNotContain(s.Requests, r => Header(r, "OrganizedUnitCode") == "OU001");
            Assert.Contains(s.Requests, r => r.Path.StartsWith("/suite/api/iDocCar/") && Header(r, "OrganizedUnitCode") == "OU002");
            Assert.Contains(s.Errors, e => e.StartsWith("Ocurrió un error al ejecutar la tarea programada"));
        }

        /// <summary>
        /// Each row gives the setting key under Servicios:ApiMaster, the endpoint path and the
        /// service call that uses it; both tests below share these rows.
        /// </summary>
        public static TheoryData<string, string, Func<IServiceProvider, Task>> TriggerServices => new()
        {
            { "ExtraerInformacionVentaServicios", "/master/api/Extractor/VentaServicios", sp => sp.GetRequiredService<IExtractorGeneralService>().ExtraerInformacionVentaServicios() },
            { "ExportarActivosFijos", "/master/api/ActivosFijos/Exportar", sp => sp.GetRequiredService<IActivosFijosService>().ExportarActivosFijos() },
            { "GetMenu", "/master/api/Toast/DescargaMenus", sp => sp.GetRequiredService<IToastService>().DescargaMenus() },
            { "EnviarReporteDistribuidoresMelvirix", "/master/api/Melvirix/EnviarReporteDistribuidores", sp => sp.GetRequiredService<IReporteDistribuidoresMarcaService>().EnviarReporteDistribuidoresMelvirix() },
            { "VerificaCancebilidad", "/master/api/CFDI/VerificaCancebilidad", sp => sp.GetRequiredService<ICFDIService>().ProcesaUuids() },
        };

        [Theory]
        [MemberData(nameof(TriggerServices))]
        public async Task TriggerJob_ATokenRefusalEndsTheRunWithoutPosting(string key, string endpoint, Func<IServiceProvider, Task> run)
        {
            using var s = new StandIn();
            // The token endpoint answers 400 with invalid_client.
            s.Answer("POST", "/master/connect/token", "{\"error\":\"invalid_client\"}", 400);

            using var scope = s.Host.Services.CreateScope();
            await run(scope.ServiceProvider);

            // The run stops after the token request, and the refusal's body text reaches the error
            // log.
            Assert.Equal("/master/connect/token", Assert.Single(s.Requests).Path);
            Assert.DoesNotContain(s.Requests, r => r.Path == endpoint);
            Assert.Contains(s.Errors, e => e.Contains("invalid_client"));
        }

        [Theory]
        [MemberData(nameof(TriggerServices))]
        public async Task TriggerJob_AMissingEndpointSettingAsksForNoToken(string key, string endpoint, Func<IServiceProvider, Task> run)
        {
            // With the endpoint setting blank, the service returns before asking for a token, so
            // nothing is sent at all.
            using var s = new StandIn(new Dictionary<string, string> { ["Servicios:ApiMaster:" + key] = "" });

            using var scope = s.Host.Services.CreateScope();
            await run(scope.ServiceProvider);

            Assert.Empty(s.Requests);
        }

        [Fact]
        public void ConfigManager_ThrowsOnAnEmptyVeltaviaKey()
        {
            // A blank Veltavia:TamanioPagina makes resolving ConfigManager throw, and the
            // exception names the key as its ParamName.
            using var s = new StandIn(new Dictionary<string, string> { ["Veltavia:TamanioPagina"] = "" });

            var error = Assert.Throws<ArgumentNullException>(() => s.Host.Services.GetRequiredService<ConfigManager>());

            Assert.Equal("Veltavia:TamanioPagina", error.ParamName);
        }
    }
}
