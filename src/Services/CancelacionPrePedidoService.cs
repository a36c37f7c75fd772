/*
 * For each configured dealer, fetches cancelled order files from the master API's GetAutoCancel
 * endpoint as a JSON array. It posts the whole list in one body to ZalleTiaSuite's AutoCancel
 * endpoint under the dealer's ClientId. A non-empty reply is then forwarded to the master API's
 * AutoCancel endpoint under the dealer's Name. ObtenerDocumentosApiMaster runs the loop and calls
 * EnviarZalleTiaSuite before SincronizarApimaster. Errors from configuration, HTTP calls and
 * parsing are caught and logged inside these methods, and the methods share nothing but the
 * injected logger and configuration.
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
    /// Job that moves cancelled order files (expedientes) per dealer. The whole list goes in a
    /// single ZalleTiaSuite call, and its reply is synced back to the master API.
    /// </summary>
    public class CancelacionPrePedidoService : ICancelacionPrePedidoService
    {
        private readonly ILogger<CancelacionPrePedidoService> _logger;
        private readonly IConfiguration _configuration;

        public CancelacionPrePedidoService(ILogger<CancelacionPrePedidoService> logger, IConfiguration configuration)
        {
            _logger = logger;
            _configuration = configuration;
        }

        /// <summary>
        /// Entry point for the scheduler. It awaits the run and ignores the returned list.
        /// </summary>
        public async Task EnviarDocumentosZalleTiaSuite()
        {
            await ObtenerDocumentosApiMaster();
        }

        /// <summary>
        /// Returns the list from the most recent dealer whose GET succeeded, or an empty list. It
        /// is not a sum over dealers.
        /// </summary>
        private async Task<List<RemoveInvoiceResponse>> ObtenerDocumentosApiMaster()
        {
            var autoRequest = new List<RemoveInvoiceResponse>();

            try
            {
                // If the section is missing, Get returns null. The foreach then throws into the
                // outer catch, and no dealer runs.
                var clients = _configuration.GetSection("iDocCarAPI:Clientes").Get<List<ClientsSettings>>();

                // A thrown exception or a failed HTTP status only skips the current dealer.
                foreach (var cliente in clients)
                {
                    try
                    {
                        _logger.LogInformation("Proceso Cancelacion de Expedientes (CE) iniciado...");
                        _logger.LogInformation($"Cliente: {cliente.ClientId} ({cliente.Name})");

                        var urlBase = _configuration["iDocCarAPI:ServiceApiMaster:UrlBase"];
                        var endpoint = _configuration["iDocCarAPI:ServiceApiMaster:EndPoints:GetAutoCancel"];
                        // This client serves only the GET and is disposed when the dealer's
                        // iteration ends; the send and sync build their own clients.
                        using var client = new RestClient(urlBase);
                        var request = new RestRequest(endpoint, Method.Get);
                        request.AddHeader("Content-Type", "application/json");
                        // The master API is keyed by the dealer's Name, and ZalleTiaSuite by ClientId.
                        request.AddHeader("IdDealer", cliente.Name);

                        // Error statuses are reported through IsSuccessful rather than thrown, so
                        // they reach the else branch below.
                        var response = await client.ExecuteAsync(request);

                        if (response.IsSuccessful)
                        {
                            // The body must be a JSON array. A body of null gives null, which is
                            // replaced next. An object, malformed text or null Content throws into
                            // the dealer's catch.
                            autoRequest = JsonConvert.DeserializeObject<List<RemoveInvoiceResponse>>(response.Content.ToString());

                            if (autoRequest == null)
                            {
                                autoRequest = new List<RemoveInvoiceResponse>();
                            }

                            if (autoRequest.Any())
                            {
                                // The list is serialized again from the model, so fields that
                                // RemoveInvoiceResponse does not map are dropped before the send
                                // and the log.
                                var requestParameters = JsonConvert.SerializeObject(autoRequest);
                                _logger.LogInformation($"CE: expedientes cancelados pendientes de Business Pro. {requestParameters}");
                                // An empty result from a failed send skips the sync, so the master
                                // API gets no AutoCancel post for this batch.
                                string json = await EnviarZalleTiaSuite(requestParameters, cliente.ClientId);
                                if (!string.IsNullOrEmpty(json))
                                {
                                    // Forwards ZalleTiaSuite's reply verbatim to the AutoCancel endpoint
                                    // of the master API.
                                    await SincronizarApimaster(json, cliente.Name);
                                }
                            }
                            else
                            {
                                _logger.LogInformation("CE: no se encontraron expedientes cancelados pendientes por enviar.");
                            }
                        }
                        else
                        {
                            // string.Join with one value returns just ErrorMessage, or an empty
                            // string when it is null.
                            _logger.LogInformation($"CE: error al ejecutar el EndPoint ({endpoint}) para recuperar los expedientes cancelados de Business Pro. " + string.Join(" ", response?.ErrorMessage ?? string.Empty));
                        }
                    }
                    catch (Exception ex)
                    {
                        // This is the only catch in this class that logs at Error level; the
                        // others use Information.
                        _logger.LogError($"Ocurrió un error al ejecutar la tarea programada Cancelacion de Expedientes: {ex.Message}");
                    }
                }
            }
            catch (Exception ex)
            {
                _logger.LogInformation($"Ocurrió un error al ejecutar la tarea programada Cancelacion de Expedientes: {ex.Message}");
            }

            return autoRequest;
        }

        /// <summary>
        /// Posts one dealer's ZalleTiaSuite reply to the master API's AutoCancel endpoint, with
        /// Name in IdDealer. The outcome is only logged, with no retry.
        /// </summary>
        private async Task SincronizarApimaster(string json, string dealer)
        {
            try
            {
                _logger.LogInformation($"CE: sincronización de expedientes en Business Pro.");

                var urlBase = _configuration["iDocCarAPI:ServiceApiMaster:UrlBase"];
                var endpoint = _configuration["iDocCarAPI:ServiceApiMaster:EndPoints:AutoCancel"];
                using var client = new RestClient(urlBase);
                var request = new RestRequest(endpoint, Method.Post);
                request.AddHeader("Content-Type", "application/json");
                request.AddHeader("IdDealer", dealer);
                // A string passed to AddJsonBody goes out unchanged, so json must already be JSON
                // text.
                request.AddJsonBody(json, "application/json");

                var response = await client.ExecuteAsync(request);

                if (response.IsSuccessful)
                {
                    _logger.LogInformation("CE: expedientes sincronizados");
                }
                else
                {
                    _logger.LogInformation($"CE: error al ejecutar el EndPoint ({endpoint}) para sincronizar los expedientes cancelados en Business Pro. " + string.Join(" ", response?.ErrorMessage ?? string.Empty));
                }
            }
            catch (Exception ex)
            {
                _logger.LogInformation($"Ocurrió un error al ejecutar la tarea programada Cancelacion de Expedientes: {ex.Message}");
            }
        }

        /// <summary>
        /// Sends the serialized list with the dealer's ClientId as OrganizedUnitCode. It returns
        /// the reply body on success, or an empty string on a failed status or an exception.
        /// </summary>
        private async Task<string> EnviarZalleTiaSuite(string json, string organizedUnitCode)
        {
            string result = string.Empty;

            try
            {
                _logger.LogInformation($"CE: envío de expedientes cancelados a ZalleTiaSuite.");

                var urlBase = _configuration["iDocCarAPI:ZalleTiaSuite:UrlBase"];
                var endpoint = _configuration["iDocCarAPI:ZalleTiaSuite:EndPoints:AutoCancel"];
                using var client = new RestClient(urlBase);
                var request = new RestRequest(endpoint, Method.Post);
                request.AddHeader("Content-Type", "application/json");
                request.AddHeader("OrganizedUnitCode", organizedUnitCode);
                request.AddJsonBody(json, "application/json");

                var response = await client.ExecuteAsync(request);

                if (response.IsSuccessful)
                {
                    _logger.LogInformation($"CE: respuesta ZalleTiaSuite-iDocCar. {response.Content}");
                    // An empty success body yields an empty string, and a null Content throws into
                    // the catch below. In both cases the caller skips the sync.
                    result = response.Content.ToString();
                }
                else
                {
                    _logger.LogInformation($"CE: error al ejecutar el EndPoint ({endpoint}) para enviar los expedientes cancelados a ZalleTiaSuite. " + string.Join(" ", response?.ErrorMessage ?? string.Empty));
                }
            }
            catch (Exception ex)
            {
                _logger.LogInformation($"Ocurrió un error al ejecutar la tarea programada Cancelacion de Expedientes: {ex.Message}");
            }

            return result;
        }
    }
}
