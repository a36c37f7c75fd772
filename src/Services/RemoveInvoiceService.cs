/*
 * Runs the invoice-cancellation job. For each client listed under iDocCarAPI:Clientes, it fetches
 * the pending cancelled invoices from the master API, sends them to ZalleTiaSuite, and posts the
 * suite's reply back to the master. EnviarDocumentosZalleTiaSuite is the public entry and only
 * calls ObtenerDocumentosApiMaster, which loops over the clients and calls EnviarZalleTiaSuite and
 * then SincronizarApimaster. The steps share nothing but configuration: each builds its own
 * RestClient and logs failures instead of throwing them. A client's Name is sent to the master as
 * IdDealer, and its ClientId is sent to the suite as OrganizedUnitCode.
 */
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using RestSharp;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using WorkerServiceZalleTia.Configuration;
using WorkerServiceZalleTia.Interfaces;
using WorkerServiceZalleTia.Models;

namespace WorkerServiceZalleTia.Services
{
    /// <summary>
    /// Forwards cancelled invoices from the master API to the ZalleTiaSuite document service, one
    /// configured client at a time, and posts the suite's reply back to the master.
    /// </summary>
    public class RemoveInvoiceService : IRemoveInvoiceService
    {

        private readonly ILogger<RemoveInvoiceService> _logger;
        private readonly IConfiguration _configuration;

        public RemoveInvoiceService(ILogger<RemoveInvoiceService> logger, IConfiguration configuration)
        {
            _logger = logger;
            _configuration = configuration;
        }

        public async Task EnviarDocumentosZalleTiaSuite()
        {
            // The list ObtenerDocumentosApiMaster returns is not used here, and the work is done
            // by the requests it makes.
            await ObtenerDocumentosApiMaster();
        }

        /// <summary>
        /// Each client has its own try, so an exception for one client is logged and the next
        /// client still runs. result is replaced on each pass, so the returned list holds only the
        /// last client's invoices.
        /// </summary>
        private async Task<List<RemoveInvoiceResponse>> ObtenerDocumentosApiMaster()
        {
            List<RemoveInvoiceResponse> result = new List<RemoveInvoiceResponse>();
            try
            {
                // Each entry is bound to ClientsSettings. If the section is absent, the list is
                // null, the foreach throws, and the outer catch logs it, so no client runs.
                var clients = _configuration.GetSection("iDocCarAPI:Clientes").Get<List<ClientsSettings>>();
                foreach (var cliente in clients)
                {
                    try
                    {
                        _logger.LogInformation("Proceso Cancelación de Factura (CF) iniciado...");
                        _logger.LogInformation("Cliente: " + cliente.ClientId + " (" + cliente.Name + ")");
                        // The master URL and endpoint are read again for every client, and only
                        // the IdDealer header changes between iterations.
                        var url = _configuration["iDocCarAPI:ServiceApiMaster:UrlBase"];
                        var endPoint = _configuration["iDocCarAPI:ServiceApiMaster:EndPoints:GetRemoveInvoiced"];

                        using RestClient client = new RestClient(url);
                        RestRequest request = new RestRequest(endPoint, Method.Get);
                        request.AddHeader("Content-Type", "application/json");
                        // The master identifies the client by Name, while EnviarZalleTiaSuite is
                        // given ClientId instead.
                        request.AddHeader("IdDealer", cliente.Name);

                        RestResponse response = await client.ExecuteAsync(request);

                        if (response.IsSuccessful)
                        {
                            // Only a successful fetch replaces result, so when a client's fetch
                            // fails or throws before this line, result keeps the previous client's
                            // list. An empty body or the JSON null deserializes to null, which the
                            // next check turns into an empty list.
                            result = JsonConvert.DeserializeObject<List<RemoveInvoiceResponse>>(response.Content.ToString());
                            if (result == null)
                            {
                                result = new List<RemoveInvoiceResponse>();
                            }
                            if (result.Any())
                            {
                                // The invoices are serialized again from the deserialized models,
                                // so only the properties RemoveInvoiceResponse maps are forwarded,
                                // and this same text is both logged and sent.
                                var json = JsonConvert.SerializeObject(result);
                                _logger.LogInformation("CF: facturas canceladas pendientes de Business Pro. " + json);
                                var iDocCarResponse = await EnviarZalleTiaSuite(json, cliente.ClientId);
                                // An empty string is EnviarZalleTiaSuite's failure signal. In that case
                                // nothing is posted back to the master for this client.
                                if (!string.IsNullOrEmpty(iDocCarResponse))
                                {
                                    await SincronizarApimaster(iDocCarResponse, cliente.Name);
                                }

                            }
                            else
                            {
                                _logger.LogInformation("CF: no se encontraron facturas canceladas pendientes por enviar.");
                            }
                        }
                        else
                        {
                            // A non-2xx fetch is logged at information level, not as an error, and
                            // the loop moves on to the next client.
                            _logger.LogInformation("CF: error al ejecutar el EndPoint (" + endPoint + ") para recuperar las facturas canceladas de Business Pro. " + string.Join(" ", response?.ErrorMessage));

                        }

                    }
                    catch (Exception ex)
                    {
                        _logger.LogError("Ocurrió un error al ejecutar la tarea programada Cancelación de Facturas: " + ex.Message);
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors in this service are logged only with ex.Message, so the stack trace is not
                // recorded.
                _logger.LogInformation("Ocurrió un error al ejecutar la tarea programada Cancelación de Facturas: " + ex.Message);
            }
            return result;
        }

        /// <summary>
        /// Posts the suite's reply to the master under the given dealer. The outcome is only
        /// logged, and no status is returned to the caller.
        /// </summary>
        private async Task SincronizarApimaster(string json, string dealer)
        {
            try
            {
                _logger.LogInformation("CF: sincronización de facturas canceladas en Business Pro.");
                var url = _configuration["iDocCarAPI:ServiceApiMaster:UrlBase"];
                var endPoint = _configuration["iDocCarAPI:ServiceApiMaster:EndPoints:RemoveInvoiced"];
                using RestClient client = new RestClient(url);
                RestRequest request = new RestRequest(endPoint, Method.Post);
                request.AddHeader("Content-Type", "application/json");
                request.AddHeader("IdDealer", dealer);
                // json here is the suite's reply text as received, not the invoice list.
                request.AddJsonBody(json, "application/json");

                RestResponse response = await client.ExecuteAsync(request);

                if (response.IsSuccessful)
                {
                    _logger.LogInformation("CF: documentos sincronizados");

                }
                else
                {
                    _logger.LogInformation("CF: error al ejecutar el EndPoint (" + endPoint + ") para sincronizar las facturas canceladas en Business Pro. " + string.Join(" ", response?.ErrorMessage));

                }
            }
            catch (Exception ex)
            {
                _logger.LogInformation("Ocurrió un error al ejecutar la tarea programada Cancelación de Facturas: " + ex.Message);
            }
        }

        /// <summary>
        /// Returns the suite's body on a 2xx reply, and otherwise result keeps its empty starting
        /// value. A 2xx reply with an empty body also yields an empty string, so the caller handles
        /// it as a failure too.
        /// </summary>
        private async Task<string> EnviarZalleTiaSuite(string json, string organizedUnitCode)
        {
            string result = string.Empty;
            try
            {
                _logger.LogInformation("CF: envío de facturas canceladas a ZalleTiaSuite.");
                var url = _configuration["iDocCarAPI:ZalleTiaSuite:UrlBase"];
                var endPoint = _configuration["iDocCarAPI:ZalleTiaSuite:EndPoints:RemoveInvoiced"];

                using RestClient client = new RestClient(url);
                RestRequest request = new RestRequest(endPoint, Method.Post);
                request.AddHeader("Content-Type", "application/json");
                // The suite is addressed by the client's ClientId through this header, not by
                // IdDealer.
                request.AddHeader("OrganizedUnitCode", organizedUnitCode);
                request.AddJsonBody(json, "application/json");

                RestResponse response = await client.ExecuteAsync(request);

                if (response.IsSuccessful)
                {
                    _logger.LogInformation("CF: respuesta ZalleTiaSuite-iDocCar. " + response.Content);
                    result = response.Content.ToString();
                }
                else
                {
                    _logger.LogInformation("CF: error al ejecutar el EndPoint (" + endPoint + ") para enviar las facturas canceladas a ZalleTiaSuite. " + string.Join(" ", response?.ErrorMessage));

                }
            }
            catch (Exception ex)
            {
                _logger.LogInformation("Ocurrió un error al ejecutar la tarea programada Cancelación de Facturas: " + ex.Message);

            }

            return result;


        }
    }
}
