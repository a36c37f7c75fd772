/*
 * For each configured dealer, fetches cancelled advances and charges from the master API's
 * GetCredit endpoint as a ResponseController wrapper. Each entry of its resultado list is then
 * posted to ZalleTiaSuite's Credit endpoint, with its chargeId in the query string. A non-empty
 * reply is posted to the master API's Credit endpoint, so each item costs up to two POSTs.
 * ObtenerDocumentosApiMaster drives both loops and calls EnviarZalleTiaSuite, then
 * SincronizarApimaster, for each item. The methods share only the injected logger and
 * configuration.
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
    /// Job that moves cancelled advances and charges per dealer. Unlike receipts, each item is sent
    /// to ZalleTiaSuite and synced on its own.
    /// </summary>
    public class CancelacionAnticipoService : ICancelacionAnticipoService
    {
        private readonly ILogger<CancelacionAnticipoService> _logger;
        private readonly IConfiguration _configuration;

        public CancelacionAnticipoService(ILogger<CancelacionAnticipoService> logger, IConfiguration configuration)
        {
            _logger = logger;
            _configuration = configuration;
        }

        /// <summary>
        /// Entry point for the scheduler. It awaits the cancellation run and drops the returned
        /// wrapper.
        /// </summary>
        public async Task EnviarRecibosZalleTiaSuite()
        {
            await ObtenerDocumentosApiMaster();
        }

        /// <summary>
        /// The returned wrapper is the one from the most recent dealer whose GET succeeded, or an
        /// empty ResponseController, because response is reassigned for each dealer.
        /// </summary>
        private async Task<ResponseController> ObtenerDocumentosApiMaster()
        {
            var response = new ResponseController();

            try
            {
                // A missing Clientes section makes Get return null. The foreach then throws, and
                // the outer catch logs it, so no dealer runs.
                var clients = _configuration.GetSection("iDocCarAPI:Clientes").Get<List<ClientsSettings>>();

                // An exception for one dealer, or for one item, skips the rest of that dealer's
                // items; the next dealer still runs.
                foreach (var cliente in clients)
                {
                    try
                    {
                        _logger.LogInformation("Proceso Cancelacion de Anticipos y Cobros (CAC) iniciado...");
                        _logger.LogInformation($"Cliente: {cliente.ClientId} ({cliente.Name})");

                        var urlBase = _configuration["iDocCarAPI:ServiceApiMaster:UrlBase"];
                        var endpoint = _configuration["iDocCarAPI:ServiceApiMaster:EndPoints:GetCredit"];
                        // This client serves only the GET; the per-item send and sync calls build
                        // their own clients.
                        using var client = new RestClient(urlBase);
                        var request = new RestRequest(endpoint, Method.Get);
                        request.AddHeader("Content-Type", "application/json");
                        request.AddHeader("IdDealer", cliente.Name);

                        // HTTP error statuses come back through IsSuccessful rather than as
                        // exceptions, so they go to the else branch.
                        var restResponse = await client.ExecuteAsync(request);

                        if (restResponse.IsSuccessful)
                        {
                            // The master API wraps the items in a ResponseController. If resultado is
                            // missing from the JSON, the Any() call throws, and the dealer's catch
                            // logs it.
                            response = JsonConvert.DeserializeObject<ResponseController>(restResponse.Content.ToString());

                            if (response == null)
                            {
                                response = new ResponseController();
                            }

                            if (response.resultado.Any())
                            {
                                // Items run one at a time, in list order. A failed ZalleTiaSuite
                                // call only skips that item's sync, because EnviarZalleTiaSuite
                                // catches its own errors and returns an empty string.
                                foreach (var item in response.resultado)
                                {
                                    // Serialized from the model, so only the properties it maps
                                    // reach ZalleTiaSuite. The same text is also written to the
                                    // log.
                                    var requestParameters = JsonConvert.SerializeObject(item);
                                    _logger.LogInformation($"CAC: recibos cancelados pendientes de Business Pro. {requestParameters}");

                                    // chargeId is passed on its own because it goes into the query
                                    // string, while the whole item travels in the body.
                                    string json = await EnviarZalleTiaSuite(item.chargeId, requestParameters, cliente.ClientId);
                                    if (!string.IsNullOrEmpty(json))
                                    {
                                        // The sync posts ZalleTiaSuite's per-item reply, so the master API
                                        // receives one call per cancelled charge.
                                        await SincronizarApimaster(json, cliente.Name);
                                    }
                                }
                            }
                            else
                            {
                                _logger.LogInformation("CAC: no se encontraron recibos cancelados pendientes por enviar.");
                            }
                        }
                        else
                        {
                            // With a single value, string.Join returns just ErrorMessage, or an
                            // empty string when it is null.
                            _logger.LogInformation($"CAC: error al ejecutar el EndPoint ({endpoint}) para recuperar los recibos cancelados de Business Pro. " + string.Join(" ", restResponse?.ErrorMessage ?? string.Empty));
                        }
                    }
                    catch (Exception ex)
                    {
                        _logger.LogError($"Ocurrió un error al ejecutar la tarea programada Cancelacion de Anticipos y Cobros: {ex.Message}");
                    }
                }
            }
            catch (Exception ex)
            {
                // Reached only when reading or binding the dealer list fails, since each dealer's
                // work has its own catch.
                _logger.LogInformation($"Ocurrió un error al ejecutar la tarea programada Cancelacion de Anticipos y Cobros: {ex.Message}");
            }

            return response;
        }

        /// <summary>
        /// Posts one item's ZalleTiaSuite reply to the master API's Credit endpoint, with the
        /// dealer's Name as IdDealer. The result is only logged, and nothing is retried.
        /// </summary>
        private async Task SincronizarApimaster(string json, string dealer)
        {
            try
            {
                _logger.LogInformation($"CAC: sincronización de recibos en Business Pro.");

                var urlBase = _configuration["iDocCarAPI:ServiceApiMaster:UrlBase"];
                var endpoint = _configuration["iDocCarAPI:ServiceApiMaster:EndPoints:Credit"];
                using var client = new RestClient(urlBase);
                var request = new RestRequest(endpoint, Method.Post);
                request.AddHeader("Content-Type", "application/json");
                request.AddHeader("IdDealer", dealer);
                // The string is sent as it is, so json must already be JSON text; it is
                // ZalleTiaSuite's raw reply.
                request.AddJsonBody(json, "application/json");

                var response = await client.ExecuteAsync(request);

                if (response.IsSuccessful)
                {
                    _logger.LogInformation("CAC: recibos sincronizados");
                }
                else
                {
                    _logger.LogInformation($"CAC: error al ejecutar el EndPoint ({endpoint}) para sincronizar los recibos cancelados en Business Pro. " + string.Join(" ", response?.ErrorMessage ?? string.Empty));
                }
            }
            catch (Exception ex)
            {
                _logger.LogInformation($"Ocurrió un error al ejecutar la tarea programada Cancelacion de Anticipos y Cobros: {ex.Message}");
            }
        }

        /// <summary>
        /// Returns ZalleTiaSuite's body on success, and an empty string on a failed status or an
        /// exception, which stops the sync for this item.
        /// </summary>
        private async Task<string> EnviarZalleTiaSuite(string chargeId, string json, string organizedUnitCode)
        {
            string result = string.Empty;

            try
            {
                _logger.LogInformation($"CAC: Envío de recibos cancelados a ZalleTiaSuite.");

                var urlBase = _configuration["iDocCarAPI:ZalleTiaSuite:UrlBase"];
                var endpoint = _configuration["iDocCarAPI:ZalleTiaSuite:EndPoints:Credit"];
                using var client = new RestClient(urlBase);
                // The query string is built by concatenation, so an endpoint E and chargeId 42
                // give E?chargeId=42. The configured endpoint must therefore carry no query string
                // of its own.
                var request = new RestRequest(endpoint + "?chargeId=" + chargeId, Method.Post);
                request.AddHeader("Content-Type", "application/json");
                request.AddHeader("OrganizedUnitCode", organizedUnitCode);
                request.AddJsonBody(json, "application/json");

                var response = await client.ExecuteAsync(request);

                if (response.IsSuccessful)
                {
                    _logger.LogInformation($"CAC: respuesta ZalleTiaSuite-iDocCar. {response.Content}");
                    // An empty or null body also ends up as an empty string, either directly or
                    // through the catch, and the caller then skips this item's sync.
                    result = response.Content.ToString();
                }
                else
                {
                    // The logged endpoint leaves out the chargeId. The failing item can be matched
                    // through the item log written just before the send.
                    _logger.LogInformation($"CAC: error al ejecutar el EndPoint ({endpoint}) para enviar los recibos a ZalleTiaSuite. " + string.Join(" ", response?.ErrorMessage ?? string.Empty));
                }
            }
            catch (Exception ex)
            {
                _logger.LogInformation($"Ocurrió un error al ejecutar la tarea programada Cancelacion de Anticipos y Cobros: {ex.Message}");
            }

            return result;
        }

    }
}
