/*
 * Runs each scheduled job once through the program's host and compares the HTTP calls recorded by
 * StandIn, in arrival order, against the exact sequence the job should make: method, path with
 * query, one chosen header, and selected body fields. A test may replace one of StandIn's answers
 * with Answer before running; otherwise the default answers drive the job. The expected strings
 * show that Line joins method, path and the header's value, and leaves a trailing space when the
 * header is absent. The last test inspects the jobs the host schedules instead of running one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Extensions.DependencyInjection;
using Newtonsoft.Json.Linq;
using Quartz;
using Quartz.Impl.Matchers;
using Xunit;
using static WorkerServiceZalleTia.Tests.StandIn;

namespace WorkerServiceZalleTia.Tests
{
    /// <summary>One test a job: the job runs through the program's host against the stand-in.</summary>
    public class JobTests
    {
        [Fact]
        public async Task ProcesadorSolicitudesJob_RunsEachPendingTransactionOfEachDealer()
        {
            using var s = new StandIn();
            // Both dealers get the same pending list, so each dealer asks for its list and then
            // executes A-1 and B-2 in that order, and DEALER02 only starts once DEALER01 is done.
            s.Answer("GET", "/master/api/ProcesadorSolicitudes/Pendientes", "[\"A-1\",\"B-2\"]");

            await s.RunJob("ProcesadorSolicitudesJob");

            Assert.Equal(new[]
            {
                "GET /master/api/ProcesadorSolicitudes/Pendientes DEALER01",
                "GET /master/api/ProcesadorSolicitudes/Ejecutar/A-1 DEALER01",
                "GET /master/api/ProcesadorSolicitudes/Ejecutar/B-2 DEALER01",
                "GET /master/api/ProcesadorSolicitudes/Pendientes DEALER02",
                "GET /master/api/ProcesadorSolicitudes/Ejecutar/A-1 DEALER02",
                "GET /master/api/ProcesadorSolicitudes/Ejecutar/B-2 DEALER02",
            }, s.Requests.Select(r => Line(r, "IdDealer")));
        }

        [Fact]
        public async Task SincronizaProductoJob_SyncsCharacteristicsUnitsThenProducts()
        {
            using var s = new StandIn();
            // Only the product list is overridden here; characteristics and units use StandIn's
            // default answers.
            s.Answer("GET", "/master/api/Producto/GetSincronizacion", "{\"Success\":true,\"Data\":[{\"SKU\":\"SKU-77\",\"Nombre\":\"Balata\"}]}");
            // The e-commerce answer pairs the master Id P-77 with e-commerce Id 901, which must
            // come back in the product confirmation.
            s.Answer("POST", "/ecommerce/api/Producto/Sincronizar", "{\"Finalizado\":true,\"Object\":[{\"Id\":\"P-77\",\"IdECommerce\":901,\"Sincronizado\":true}]}");

            await s.RunJob("SincronizaProductoJob");

            var requests = s.Requests;
            // Each catalogue goes master GET, e-commerce POST, master confirmation, in the order
            // characteristics, units, products. Only the master calls carry IdDealer, and only
            // DEALER01 appears.
            Assert.Equal(new[]
            {
                "GET /master/api/Caracteristica/GetSincronizacion DEALER01",
                "POST /ecommerce/api/Caracteristica/Sincronizar ",
                "POST /master/api/Caracteristica/ConfirmarSincronizacion DEALER01",
                "GET /master/api/UnidadMedida/GetSincronizacion DEALER01",
                "POST /ecommerce/api/UnidadMedida/Sincronizar ",
                "POST /master/api/UnidadMedida/ConfirmarSincronizacion DEALER01",
                "GET /master/api/Producto/GetSincronizacion DEALER01",
                "POST /ecommerce/api/Producto/Sincronizar ",
                "POST /master/api/Producto/ConfirmarSincronizacion DEALER01",
            }, requests.Select(r => Line(r, "IdDealer")));
            // Index 4 is the units POST to the e-commerce API, carrying the unit from the default
            // units answer.
            Assert.Contains("UM-001", requests[4].Body);
            Assert.Contains("SKU-77", requests[7].Body);
            // The confirmation is a JSON array whose first entry carries the e-commerce id under
            // the camel-cased key idECommerce, while the answer used IdECommerce.
            Assert.Equal(901, (int)JArray.Parse(requests[8].Body)[0]["idECommerce"]);
        }

        [Fact]
        public async Task CargaInicialProductoJob_FetchesEveryPageAndPostsItsProducts()
        {
            using var s = new StandIn();

            // No answer is overridden; the paging comes from the default answer's record count.
            await s.RunJob("CargaInicialProductoJob");

            // The stand-in answers 250 records; with tamanioPaginaProducto 100 that is 3 pages.
            Assert.Equal(new[]
            {
                "GET /master/api/Producto/GetCargaInicial?pagina=1&tamanio=100 DEALER01",
                "POST /ecommerce/api/Producto/CargaInicial ",
                "GET /master/api/Producto/GetCargaInicial?pagina=2&tamanio=100 DEALER01",
                "POST /ecommerce/api/Producto/CargaInicial ",
                "GET /master/api/Producto/GetCargaInicial?pagina=3&tamanio=100 DEALER01",
                "POST /ecommerce/api/Producto/CargaInicial ",
            }, s.Requests.Select(r => Line(r, "IdDealer")));
            // SKU-001 must appear in each of the three product posts.
            Assert.All(s.Requests.Where(r => r.Method == "POST"), r => Assert.Contains("SKU-001", r.Body));
        }

        [Fact]
        public async Task SincronizadorPersonaJob_SendsPersonsToTheSuiteAndConfirmsThem()
        {
            using var s = new StandIn();
            // Only equivalences that the master matched (idbprosuite > 0) are confirmed.
            s.Answer("POST", "/master/api/Persona/EquivalenciaPersona",
                "[{\"idbprosuite\":5003,\"idpersonaexterno\":1003},{\"idbprosuite\":0,\"idpersonaexterno\":1005}]");

            await s.RunJob("SincronizadorPersonaJob");

            var requests = s.Requests;
            // Additions, modifications, equivalences and removals run in that order, each reading
            // from the master and writing to the suite, and the two PersonaSincronizada
            // confirmations come last.
            Assert.Equal(new[]
            {
                "GET /master/api/Persona/ValidarAltaPersona", "POST /suite/api/Persona/AgregarPersona",
                "GET /master/api/Persona/ValidarModificaPersona", "POST /suite/api/Persona/ModificarPersona",
                "GET /master/api/Persona/ObtenerEquivalencias", "GET /suite/api/Persona/EquivalenciaPersona",
                "POST /master/api/Persona/EquivalenciaPersona",
                "GET /master/api/Persona/BajaPersona", "POST /suite/api/Persona/BajaPersona",
                "POST /master/api/Persona/PersonaSincronizada", "POST /master/api/Persona/PersonaSincronizada",
            }, requests.Select(r => r.Method + " " + r.Path));
            // Index 1 is AgregarPersona, carrying person 1001 from the master's additions.
            Assert.Contains("1001", requests[1].Body);
            // Index 5 is the suite's equivalence GET, whose body carries the person ids to look
            // up.
            Assert.Contains("1003", requests[5].Body);
            // The master receives the suite's matched id 5003, with the dealer header.
            Assert.Contains("5003", requests[6].Body);
            Assert.Equal("DEALER01", Header(requests[6], "IdDealer"));
            int[] Ids(string body) => JArray.Parse(body).Select(p => (int)p["idpersonaexterno"]).ToArray();
            // The first confirmation lists only the removed person 1004. The second lists the
            // modified 1002 and the matched 1003, and 1005 is left out.
            Assert.Equal(new[] { 1004 }, Ids(requests[9].Body));
            Assert.Equal(new[] { 1002, 1003 }, Ids(requests[10].Body));
        }

        [Fact]
        public async Task VeltaviaJob_SendsEachClientsLayoutsPageByPage()
        {
            using var s = new StandIn();

            await s.RunJob("VeltaviaJob");
            var requests = s.Requests;
            // One suite token per client shows that a new token is fetched for each of the two
            // clients' repository calls.
            Assert.Equal(2, requests.Count(r => r.Path == "/suite/identity/connect/token"));

            foreach (var (dealer, clave) in new[] { ("DEALER01", "CLI001"), ("DEALER02", "CLI002") })
            {
                // The repository request has no IdDealer header, so a dealer's requests are found
                // either by that header or by its client key in the body.
                var mine = requests.Where(r => Header(r, "IdDealer") == dealer || r.Body?.Contains(clave) == true).ToList();
                // mine keeps arrival order, so the parameters request must come before the
                // repository call.
                Assert.Equal("/master/api/Veltavia/GetParametros", mine[0].Path);
                Assert.Equal("/suite/api/RepositorioConsultas/ObtenerConsultas", mine[1].Path);
                Assert.Equal("Bearer token-suite-local", Header(mine[1], "Authorization"));
                var repo = JObject.Parse(mine[1].Body);
                Assert.Equal(dealer, (string)repo["IdDealer"]);
                // The repository receives the layout list MACC then CARTER for each client.
                Assert.Equal(new[] { "MACC", "CARTER" }, repo["layouts"].Select(l => (string)l));

                // Queries run in parallel, so the processor calls are sorted before comparing:
                // CARTER takes one page and MACC takes two.
                var processor = mine.Where(r => r.Path == "/master/api/Veltavia/ProcesadorConsultas")
                    .Select(r => (string)JObject.Parse(r.Body)["clave"] + r.RawQuery).OrderBy(x => x);
                Assert.Equal(new[] { "CARTER?pagina=1&tamanio=100", "MACC?pagina=1&tamanio=100", "MACC?pagina=2&tamanio=100" }, processor);
                // The rule of Veltavia:Reglas that lists MACC reaches the processor.
                var macc = JObject.Parse(mine.First(r => r.Body?.Contains("\"clave\":\"MACC\"") == true).Body);
                Assert.Equal("01", (string)macc["ReglaInicial"]);
                Assert.Equal("99", (string)macc["ReglaFinal"]);

                var layouts = mine.Where(r => r.Path == "/veltavia/api/layouts").Select(r => JObject.Parse(r.Body)).ToList();
                // There is one Veltavia post per processor page: CARTER's one plus MACC's two.
                Assert.Equal(3, layouts.Count);
                var maccRows = (JArray)layouts.First(l => (string)l["name"] == "MACC")["data"];
                // The date is today's, in yyyy-MM-dd form.
                Assert.Equal(DateTime.Today.ToString("yyyy-MM-dd"), (string)layouts[0]["date"]);
                // MACC rows go out in MACC_MACP's shape, absent amounts as 0.
                Assert.Equal(typeof(Models.Layouts.MACC_MACP).GetProperties().Select(p => p.Name), ((JObject)maccRows[1]).Properties().Select(p => p.Name));
                Assert.Equal("2101", (string)maccRows[1]["account"]);
                Assert.Equal(0m, (decimal)maccRows[1]["initialBalance"]);
                Assert.Equal(1150.5m, (decimal)maccRows[0]["balance"]);
            }
        }

        [Theory]
        [InlineData("ExtraerInformacionInventarioVehiculosNuevosJob", "/master/api/Extractor/InventarioVehiculosNuevos")]
        [InlineData("ExtraerInformacionInventarioVehiculosSeminuevosJob", "/master/api/Extractor/InventarioVehiculosSeminuevos")]
        [InlineData("ExtraerInformacionInventarioRefaccionesJob", "/master/api/Extractor/InventarioRefacciones")]
        [InlineData("ExtraerInformacionVentaVehiculosNuevosJob", "/master/api/Extractor/VentaVehiculosNuevos")]
        [InlineData("ExtraerInformacionVentaVehiculosSeminuevosJob", "/master/api/Extractor/VentaVehiculosSeminuevos")]
        [InlineData("ExtraerInformacionVentaRefaccionesJob", "/master/api/Extractor/VentaRefacciones")]
        [InlineData("ExtraerInformacionVentaServiciosJob", "/master/api/Extractor/VentaServicios")]
        [InlineData("ExtraerInformacionAgendamientoCitasServicioJob", "/master/api/Extractor/AgendamientoCitasServicio")]
        [InlineData("ExtraerInformacionClientesActualizadosJob", "/master/api/Extractor/ClientesActualizados")]
        [InlineData("EnviarReporteDistribuidoresMelvirixJob", "/master/api/Melvirix/EnviarReporteDistribuidores")]
        [InlineData("ExportarActivosFijosJob", "/master/api/ActivosFijos/Exportar")]
        [InlineData("ImportarDepreciacionContableJob", "/master/api/ActivosFijos/ImportarDepreciacionContable")]
        [InlineData("ImportarBajasActivosFijosJob", "/master/api/ActivosFijos/ImportarBajas")]
        [InlineData("ImportarCancelacionesBajasActivosFijosJob", "/master/api/ActivosFijos/ImportarCancelacionesBajas")]
        [InlineData("ToastJob", "/master/api/Toast/DescargaMenus")]
        [InlineData("ToastCategoriesJob", "/master/api/Toast/DescargaCategorias")]
        [InlineData("ToastOrdersBulkJob", "/master/api/Toast/OrdersBulk")]
        [InlineData("ToastPagos", "/master/api/Toast/ContabilizarPagos")]
        [InlineData("CFDIJob", "/master/api/CFDI/VerificaCancebilidad")]
        public async Task TriggerJob_GetsATokenThenPostsToItsEndpoint(string job, string endpoint)
        {
            using var s = new StandIn();

            await s.RunJob(job);
            var requests = s.Requests;

            // Exactly two requests are made: a master token, then the job's endpoint.
            Assert.Equal(new[] { "POST /master/connect/token", "POST " + endpoint }, requests.Select(r => r.Method + " " + r.Path));
            // The token request is form-encoded with the client_credentials grant.
            Assert.Contains("grant_type=client_credentials", requests[0].Body);
            // The endpoint call carries the master token as a bearer.
            Assert.Equal("Bearer token-master-local", Header(requests[1], "Authorization"));
        }

        [Theory]
        [InlineData("ExtraerExpedientesActualizarJob", "UpdateDMS", "", "PED-004", "Expediente actualizado")]
        [InlineData("AgregarUnidadExpedienteJob", "PurchaseDMS", "?dossierId=3001", "\"RFC\":\"GOMA850315QX1\"", "Unidad agregada")]
        public async Task IDocCarDossierJob_SendsTheDossierToTheSuiteAndItsAnswerBack(string job, string endpoint, string query, string pending, string answer)
        {
            using var s = new StandIn();

            await s.RunJob(job);
            var requests = s.Requests;

            // The first six requests are DEALER01's. The master's list and the answer posted back
            // to the master are each preceded by a new master token, and the suite call by a suite
            // token.
            var dealer01 = requests.Take(6).ToList();
            // These jobs send the dealer in idDistribuidor rather than IdDealer.
            Assert.Equal(new[]
            {
                "POST /master/connect/token ", $"GET /master/api/iDocCar/Get{endpoint} DEALER01",
                "POST /suite/identity/connect/token ", $"POST /suite/api/iDocCar/{endpoint}{query} ",
                "POST /master/connect/token ", $"POST /master/api/iDocCar/{endpoint} DEALER01",
            }, dealer01.Select(r => Line(r, "idDistribuidor")));
            Assert.Equal("Bearer token-master-local", Header(dealer01[1], "Authorization"));
            Assert.Equal("Bearer token-suite-local", Header(dealer01[3], "Authorization"));
            // The suite call names DEALER01's organised unit OU001.
            Assert.Equal("OU001", Header(dealer01[3], "OrganizedUnitCode"));
            // The pending item read from the master goes to the suite: PED-004 for updates, or the
            // RFC field for purchases, which also put dossierId 3001 in the query.
            Assert.Contains(pending, dealer01[3].Body);
            // The suite's answer text is posted back to the master.
            Assert.Contains(answer, dealer01[5].Body);
            // DEALER02's requests follow DEALER01's and end the run.
            Assert.Equal("DEALER02", Header(requests.Last(), "idDistribuidor"));
        }

        [Theory]
        [InlineData("AutoDocumentJob", "UploadCharge", "CH-001")]
        [InlineData("DocumentoGenericoJob", "UploadExternalFile", "DOC-001")]
        [InlineData("RemoveInvoiceJob", "RemoveInvoiced", "FAC-001")]
        [InlineData("CancelacionPrePedidosJob", "AutoCancel", "EXP-001")]
        public async Task IDocCarListJob_SendsThePendingListToTheSuiteAndItsAnswerBack(string job, string endpoint, string pending)
        {
            using var s = new StandIn();

            await s.RunJob(job);

            var requests = s.Requests;
            // These jobs make no token calls and send IdDealer. Each dealer's list, suite call and
            // answer back run before the next dealer starts.
            Assert.Equal(new[]
            {
                $"GET /master/api/iDocCar/Get{endpoint} DEALER01", $"POST /suite/api/iDocCar/{endpoint} ", $"POST /master/api/iDocCar/{endpoint} DEALER01",
                $"GET /master/api/iDocCar/Get{endpoint} DEALER02", $"POST /suite/api/iDocCar/{endpoint} ", $"POST /master/api/iDocCar/{endpoint} DEALER02",
            }, requests.Select(r => Line(r, "IdDealer")));
            // Each dealer's suite call carries its own organised unit.
            Assert.Equal("OU001", Header(requests[1], "OrganizedUnitCode"));
            Assert.Equal("OU002", Header(requests[4], "OrganizedUnitCode"));
            Assert.Contains(pending, requests[1].Body);
            // The suite's answer, containing Recibido, is posted back to the master.
            Assert.Contains("Recibido", requests[2].Body);
        }

        [Fact]
        public async Task CancelacionAnticipoJob_SendsOneSuiteCallPerChargeWithItsChargeId()
        {
            using var s = new StandIn();
            // Two charges in one list give two suite calls, each with its chargeId in the query.
            s.Answer("GET", "/master/api/iDocCar/GetCredit", "{\"resultado\":[{\"chargeId\":\"CH-A\"},{\"chargeId\":\"CH-B\"}]}");

            await s.RunJob("CancelacionAnticipoJob");

            var requests = s.Requests;
            Assert.Equal(new[]
            {
                "GET /master/api/iDocCar/GetCredit DEALER01",
                "POST /suite/api/iDocCar/Credit?chargeId=CH-A ", "POST /master/api/iDocCar/Credit DEALER01",
                "POST /suite/api/iDocCar/Credit?chargeId=CH-B ", "POST /master/api/iDocCar/Credit DEALER01",
            }, requests.Take(5).Select(r => Line(r, "IdDealer")));
            // The same answer serves DEALER02, so its five calls repeat, making ten in all.
            Assert.Equal(10, requests.Count);
            Assert.Equal("OU001", Header(requests[3], "OrganizedUnitCode"));
            // Index 3 is the CH-B suite call; its body also carries the chargeId.
            Assert.Equal("CH-B", (string)JObject.Parse(requests[3].Body)["chargeId"]);
        }

        [Fact]
        public async Task Program_SchedulesOnlyTheJobsThatHaveASchedule()
        {
            // TestJob gets a Quartz cron that fires every fifteen seconds, and VeltaviaJob's
            // schedule is blanked.
            using var s = new StandIn(new Dictionary<string, string>
            {
                ["ConfiguradorTiempo:TestJob"] = "0/15 * * * * ?",
                ["ConfiguradorTiempo:VeltaviaJob"] = "",
            });

            var scheduler = await s.Host.Services.GetRequiredService<ISchedulerFactory>().GetScheduler();
            var jobs = (await scheduler.GetJobKeys(GroupMatcher<JobKey>.AnyGroup())).Select(k => k.Name).ToList();

            Assert.Contains("TestJob", jobs);
            Assert.Contains("CargaInicialProductoJob", jobs);
            // An empty schedule leaves the job unscheduled, and a job name outside the defaults is
            // added once it has a schedule.
            Assert.DoesNotContain("VeltaviaJob", jobs);
            // The exact total catches any job gained or lost elsewhere in the schedule.
            Assert.Equal(31, jobs.Count);
        }
    }
}
