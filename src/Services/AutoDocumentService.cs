/*
 * Reads the dealer list from configuration and handles each dealer in turn. For each one it
 * fetches pending receipts from the master API with a GET, posts the whole list as one JSON body
 * to ZalleTiaSuite, and posts ZalleTiaSuite's reply back to the master API. Control runs from the
 * public entry method into ObtenerDocumentosApiMaster, which calls EnviarZalleTiaSuite and, only
 * when that returns text, SincronizarApimaster. The methods share nothing but the injected logger
 * and configuration, and each HTTP call builds and disposes its own RestClient.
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
    /// Job that moves pending receipts for each dealer in iDocCarAPI:Clientes from the master API
    /// to ZalleTiaSuite, then posts ZalleTiaSuite's answer back to the master API.
    /// </summary>
    public class AutoDocumentService : IAutoDocumentService
    {
        private readonly ILogger<AutoDocumentService> _logger;
        private readonly IConfiguration _configuration;

        public AutoDocumentService(ILogger<AutoDocumentService> logger, IConfiguration configuration)
        {
            _logger = logger;
            _configuration = configuration;
        }

        /// <summary>
        /// Entry point for the scheduler. It awaits the whole run and discards the returned list,
        /// so callers get no count or status.
        /// </summary>
        public async Task EnviarRecibosZalleTiaSuite()
        {
            await ObtenerDocumentosApiMaster();
        }

        /// <summary>
        /// The returned list is the one deserialized for the most recent dealer whose GET
        /// succeeded, or an empty list. It is not a total across dealers, because autoRequest is
        /// reassigned for each dealer.
        /// </summary>
        private async Task<List<AutoDocumentRequest>> ObtenerDocumentosApiMaster()
        {
            var autoRequest = new List<AutoDocumentRequest>();

            try
            {
                // If the Clientes section is absent, Get returns null and the foreach throws. The
                // outer catch logs that, and no dealer runs.
                var clients = _configuration.GetSection("iDocCarAPI:Clientes").Get<List<ClientsSettings>>();

                // Dealers run one after another. An exception or a failed HTTP status for one
                // dealer is logged and the loop moves on to the next dealer.
                foreach (var cliente in clients)
                {
                    try
                    {
                        _logger.LogInformation("Proceso Subida Recibos para Cobros (SRC) iniciado...");
                        _logger.LogInformation($"Cliente: {cliente.ClientId} ({cliente.Name})");

                        // These values are read again for each dealer, although they do not depend
                        // on the dealer.
                        var urlBase = _configuration["iDocCarAPI:ServiceApiMaster:UrlBase"];
                        var endpoint = _configuration["iDocCarAPI:ServiceApiMaster:EndPoints:GetUploadCharge"];
                        // The using declaration disposes this client at the end of the current
                        // dealer's iteration; the send and sync calls create their own clients.
                        using var client = new RestClient(urlBase);
                        var request = new RestRequest(endpoint, Method.Get);
                        request.AddHeader("Content-Type", "application/json");
                        // The master API picks the dealer by Name, while ZalleTiaSuite below gets ClientId
                        // as OrganizedUnitCode. Swapping the two would send one dealer's data under
                        // the other key.
                        request.AddHeader("IdDealer", cliente.Name);

                        // By default ExecuteAsync reports HTTP error statuses through IsSuccessful
                        // rather than by throwing, so they reach the else branch below, not the
                        // catch.
                        var response = await client.ExecuteAsync(request);

                        if (response.IsSuccessful)
                        {
                            // The body must be a top-level JSON array. A body of null yields null,
                            // which is handled next. An object, malformed text or a null Content
                            // throws into the dealer's catch.
                            autoRequest = JsonConvert.DeserializeObject<List<AutoDocumentRequest>>(response.Content.ToString());

                            if (autoRequest == null)
                            {
                                autoRequest = new List<AutoDocumentRequest>();
                            }

                            if (autoRequest.Any())
                            {
                                _logger.LogInformation($"SRC: recibos pendientes de Business Pro. {response.Content}");
                                // The list is serialized again rather than forwarding
                                // response.Content, so only the properties AutoDocumentRequest
                                // maps are sent on; unknown fields in the master API's JSON are
                                // dropped.
                                var requestParameters = JsonConvert.SerializeObject(autoRequest);

                                // All receipts go to ZalleTiaSuite in one request. If that fails, the
                                // empty result skips the sync, and the receipts stay pending for the
                                // next run.
                                string json = await EnviarZalleTiaSuite(requestParameters, cliente.ClientId);
                                if (!string.IsNullOrEmpty(json))
                                {
                                    // ZalleTiaSuite's reply body is forwarded unchanged, so the master API
                                    // must accept ZalleTiaSuite's response format.
                                    await SincronizarApimaster(json, cliente.Name);
                                }
                            }
                            else
                            {
                                _logger.LogInformation("SRC: no se encontraron recibos pendientes por enviar.");
                            }
                        }
                        else
                        {
                            // string.Join with a single value returns just that message, or an
                            // empty string when ErrorMessage is null, so the log may end right
                            // after the endpoint.
                            _logger.LogInformation($"SRC: error al ejecutar el EndPoint ({endpoint}) para recuperar los recibos de Business Pro. " + string.Join(" ", response?.ErrorMessage ?? string.Empty));
                        }
                    }
                    catch (Exception ex)
                    {
                        // Only this per-dealer catch logs at Error level; the other catches in
                        // this class log at Information level.
                        _logger.LogError($"Ocurrió un error al ejecutar la tarea programada Subida Recibos para Cobros: {ex.Message}");
                    }
                }
            }
            catch (Exception ex)
            {
                // Reached only when reading or binding the dealer list fails, or when it is null,
                // since each dealer's work is caught inside the loop.
                _logger.LogInformation($"Ocurrió un error al ejecutar la tarea programada Subida Recibos para Cobros: {ex.Message}");
            }

            // Errors are only logged, never rethrown, so the scheduler never sees a failed run.
            return autoRequest;
        }

        /// <summary>
        /// Posts one dealer's ZalleTiaSuite reply to the master API's UploadCharge endpoint. The
        /// dealer is identified by Name in IdDealer, and the outcome is only logged, with no retry.
        /// </summary>
        private async Task SincronizarApimaster(string json, string dealer)
        {
            try
            {
                _logger.LogInformation($"SRC: sincronización de recibos en Business Pro.");

                var urlBase = _configuration["iDocCarAPI:ServiceApiMaster:UrlBase"];
                var endpoint = _configuration["iDocCarAPI:ServiceApiMaster:EndPoints:UploadCharge"];
                using var client = new RestClient(urlBase);
                var request = new RestRequest(endpoint, Method.Post);
                request.AddHeader("Content-Type", "application/json");
                request.AddHeader("IdDealer", dealer);
                // Given a string, AddJsonBody sends the text as it is rather than serializing it
                // again, so json must already be JSON text.
                request.AddJsonBody(json, "application/json");

                var response = await client.ExecuteAsync(request);

                if (response.IsSuccessful)
                {
                    _logger.LogInformation("SRC: recibos sincronizados");
                }
                else
                {
                    _logger.LogInformation($"SRC: error al ejecutar el EndPoint ({endpoint}) para sincronizar los recibos en Business Pro. " + string.Join(" ", response?.ErrorMessage ?? string.Empty));
                }
            }
            catch (Exception ex)
            {
                _logger.LogInformation($"Ocurrió un error al ejecutar la tarea programada Subida Recibos para Cobros: {ex.Message}");
            }
        }

        /// <summary>
        /// Sends the serialized receipt list with the dealer's ClientId in the OrganizedUnitCode
        /// header. It returns the reply body on success, or an empty string on a failed status or
        /// an exception.
        /// </summary>
        private async Task<string> EnviarZalleTiaSuite(string json, string organizedUnitCode)
        {
            string result = string.Empty;

            try
            {
                _logger.LogInformation($"SRC: Envío de recibos a ZalleTiaSuite.");

                var urlBase = _configuration["iDocCarAPI:ZalleTiaSuite:UrlBase"];
                var endpoint = _configuration["iDocCarAPI:ZalleTiaSuite:EndPoints:UploadCharge"];
                using var client = new RestClient(urlBase);
                var request = new RestRequest(endpoint, Method.Post);
                request.AddHeader("Content-Type", "application/json");
                request.AddHeader("OrganizedUnitCode", organizedUnitCode);
                request.AddJsonBody(json, "application/json");

                var response = await client.ExecuteAsync(request);

                if (response.IsSuccessful)
                {
                    _logger.LogInformation($"SRC: respuesta ZalleTiaSuite-iDocCar. {response.Content}");
                    // An empty body on a successful status also leaves an empty string, which the
                    // caller treats like a failure and skips the sync. A null Content throws here,
                    // is caught below, and returns empty.
                    result = response.Content.ToString();
                }
                else
                {
                    _logger.LogInformation($"SRC: error al ejecutar el EndPoint ({endpoint}) para enviar los recibos a ZalleTiaSuite. " + string.Join(" ", response?.ErrorMessage ?? string.Empty));
                }
            }
            catch (Exception ex)
            {
                _logger.LogInformation($"Ocurrió un error al ejecutar la tarea programada Subida Recibos para Cobros: {ex.Message}");
            }

            return result;
        }

    }
}
