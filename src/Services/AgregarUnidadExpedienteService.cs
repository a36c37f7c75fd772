/*
 * Moves pending dossiers from ServiceApiMaster to ZalleTiaSuite, one configured dealer at a time.
 * For each dealer, ExtraerInformacionAgregarUnidad fetches the pending data and passes it to
 * EnviarUnidadesZalleTiaSuite. That method posts the data and, when the reply can be read, hands
 * it to UpdateDMS, which posts it back to ServiceApiMaster. Each step requests its own token
 * through IGenerateTokenService, so a dealer with pending data needs three token requests and
 * three API calls. Failures are caught at each level and logged, and they stop only the current
 * dealer's chain.
 */
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using RestSharp;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using WorkerServiceZalleTia.Interfaces;
using WorkerServiceZalleTia.Models.ApiMasterZalleTia.IDocCar;

namespace WorkerServiceZalleTia.Services
{
    /// <summary>
    /// For each dealer in iDocCarAPI:Clientes, this fetches pending dossiers from ServiceApiMaster
    /// and posts them to ZalleTiaSuite. It then writes ZalleTiaSuite's answer back to ServiceApiMaster.
    /// </summary>
    public class AgregarUnidadExpedienteService : IAgregarUnidadExpedienteService
    {
        /// <summary>
        /// Logs each step for each dealer. Errors from the inner methods are logged rather than
        /// passed up.
        /// </summary>
        private readonly ILogger<AgregarUnidadExpedienteService> _logger;
        /// <summary>
        /// Supplies the dealer list and the URLs, endpoints and credentials for both APIs under
        /// "iDocCarAPI".
        /// </summary>
        private readonly IConfiguration _configuration;
        /// <summary>
        /// Issues tokens for both APIs. The calls here block on .Result until the token is
        /// available.
        /// </summary>
        private readonly IGenerateTokenService _token;

        public AgregarUnidadExpedienteService(
            ILogger<AgregarUnidadExpedienteService> logger,
            IConfiguration configuration,
            IGenerateTokenService token)
        {
            _logger = logger;
            _configuration = configuration;
            _token = token;

        }

        /// <summary>
        /// Processes dealers one after another. A dealer's whole chain, including the post to
        /// ZalleTiaSuite and the update back, finishes before the next dealer starts.
        /// </summary>
        public async Task ExtraerInformacionAgregarUnidad()
        {
            // Declared outside the loop and reassigned only after a 200 response. It is read only
            // inside that branch, so one dealer's data is never sent for another dealer.
            requestAgregaUnidadZalletiaS requestAgregaUnidadZalletiaS = new requestAgregaUnidadZalletiaS();
            try
            {
                // If the section is missing, Get returns null and the foreach throws; the catch
                // below logs it and no dealer is processed. An exception thrown in the loop body,
                // for example from token retrieval, is logged and the next dealer still runs.
                List<Configuration.ClientsSettings> clientes = _configuration.GetSection("iDocCarAPI:Clientes").Get<List<Configuration.ClientsSettings>>();

                foreach (var cliente in clientes)
                {
                    try
                    {
                        _logger.LogInformation("Proceso Agregar Unidad a Expediente (AUE) iniciado...");
                        _logger.LogInformation("Cliente: " + cliente.ClientId + " (" + cliente.Name + ")");
                        string url = _configuration["iDocCarAPI:ServiceApiMaster:UrlBase"];
                        string endpoint = _configuration["iDocCarAPI:ServiceApiMaster:EndPoints:GetPurchaseDMS"];
                        // Waits for the token before building the request. An exception from token
                        // retrieval goes to the per-dealer catch.
                        string token = _token.GetTokenServiceApiMaster(
                            url,
                            _configuration["iDocCarAPI:ServiceApiMaster:grant_type"],
                            _configuration["iDocCarAPI:ServiceApiMaster:scope"],
                            _configuration["iDocCarAPI:ServiceApiMaster:clientId"],
                            _configuration["iDocCarAPI:ServiceApiMaster:clientSecret"]).Result;

                        // A new client is built for each dealer and disposed at the end of the
                        // loop iteration.
                        using var client = new RestClient(url);
                        var request = new RestRequest(endpoint, Method.Get);
                        request.AddHeader("Content-Type", "application/json");
                        request.AddHeader("Authorization", "Bearer " + token);
                        // Name identifies the dealer to ServiceApiMaster, while ClientId is passed on
                        // to ZalleTiaSuite as OrganizedUnitCode.
                        request.AddHeader("idDistribuidor", cliente.Name);

                        var response = await client.ExecuteAsync(request);
                        // Any 2xx other than 200, for example 204, goes to the else branch and is
                        // logged as an endpoint error.
                        if (response.IsSuccessful && response.StatusCode == HttpStatusCode.OK)
                        {
                            // The whole body is read as one requestAgregaUnidadZalletiaS. Its data
                            // property holds a single dossier request, not a list.
                            requestAgregaUnidadZalletiaS = JsonConvert.DeserializeObject<requestAgregaUnidadZalletiaS>(response.Content.ToString());

                            // A null body or null data means nothing is pending for this dealer, and
                            // ZalleTiaSuite is not called.
                            if (requestAgregaUnidadZalletiaS != null && requestAgregaUnidadZalletiaS.data != null)
                            {
                                _logger.LogInformation("AUE: expedientes pendientes de Business Pro. " + response.Content);

                                // Awaited, so the send and the update back finish before the next
                                // dealer is processed.
                                await EnviarUnidadesZalleTiaSuite(requestAgregaUnidadZalletiaS.data, cliente.Name, cliente.ClientId);
                            }
                            else
                            {
                                _logger.LogInformation("AUE: no se encontraron expedientes pendientes por enviar.");
                            }
                        }
                        else
                        {
                            // Logged at Information level with RestSharp's ErrorMessage only. The
                            // response body is not logged.
                            _logger.LogInformation("AUE: error al ejecutar el EndPoint (" + endpoint + ") para recuperar los expedientes de Business Pro. " + String.Join(" ", response?.ErrorMessage));
                        }
                    }
                    catch (Exception ex)
                    {
                        // Contains the failure to this dealer, so the remaining dealers are still
                        // processed.
                        _logger.LogError("Ocurrió un error al ejecutar la tarea programada Agregar Unidad a Expediente: " + ex.Message);
                    }
                }
            }
            catch (Exception ex)
            {
                // Reached only for failures outside the loop body, such as a missing dealer list.
                _logger.LogInformation("Ocurrió un error al ejecutar la tarea programada Agregar Unidad a Expediente: " + ex.Message);
            }
        }

        /// <summary>
        /// The dealer name is passed through only so UpdateDMS can send the same idDistribuidor.
        /// The ClientId travels as organizedUnitCode.
        /// </summary>
        private async Task EnviarUnidadesZalleTiaSuite(AgregaUnidadExpedienteRequest content, string dealer, string organizedUnitCode)
        {
            // Starts as null. If the ZalleTiaSuite call fails, it keeps that value and the null
            // check below skips UpdateDMS.
            PurchaseDmsResponse resultBPS = null;
            try
            {
                _logger.LogInformation("AUE: Envío de expedientes a ZalleTiaSuite.");

                string url = _configuration["iDocCarAPI:ZalleTiaSuite:UrlBase"];
                string endpoint = _configuration["iDocCarAPI:ZalleTiaSuite:EndPoints:PurchaseDMS"];
                // This token comes from ZalleTiaSuite's own settings, separate from the
                // ServiceApiMaster credentials.
                string token = _token.GetTokenZalleTiaSuite(
                    url,
                    _configuration["iDocCarAPI:ZalleTiaSuite:grant_type"],
                    _configuration["iDocCarAPI:ZalleTiaSuite:scope"],
                    _configuration["iDocCarAPI:ZalleTiaSuite:clientId"],
                    _configuration["iDocCarAPI:ZalleTiaSuite:clientSecret"]).Result;

                using var client = new RestClient(url);
                // The dossierId is sent both in the query string and inside the JSON body.
                var request = new RestRequest(endpoint + $"?dossierId={content.dossierId}", Method.Post);
                request.AddHeader("Content-Type", "application/json");
                request.AddHeader("Authorization", "Bearer " + token);
                request.AddHeader("OrganizedUnitCode", organizedUnitCode);
                // The content is serialized with Newtonsoft first, so the body follows
                // Newtonsoft's JSON naming and format.
                request.AddJsonBody(JsonConvert.SerializeObject(content), "application/json");

                var response = await client.ExecuteAsync(request);
                // Unlike the fetch, any 2xx counts as success here. A 2xx body that deserializes
                // to null still skips the update.
                if (response.IsSuccessful)
                {
                    _logger.LogInformation("AUE: respuesta ZalleTiaSuite-iDocCar. " + response.Content);

                    // Malformed JSON throws here. The catch below logs it, and UpdateDMS is not
                    // called.
                    resultBPS = JsonConvert.DeserializeObject<PurchaseDmsResponse>(response.Content.ToString());
                }
                else
                {
                    _logger.LogInformation("AUE: error al ejecutar el EndPoint (" + endpoint + ") para enviar los expedientes a ZalleTiaSuite. " + String.Join(" ", response?.ErrorMessage));
                }

                if (resultBPS != null)
                {
                    await UpdateDMS(resultBPS, dealer);
                }
            }
            catch (Exception ex)
            {
                // Failures here end only this dealer's chain. The calling loop goes on to the next
                // dealer.
                _logger.LogInformation("Ocurrió un error al ejecutar la tarea programada Agregar Unidad a Expediente: " + ex.Message);
            }
        }

        /// <summary>
        /// Sends ZalleTiaSuite's reply back to ServiceApiMaster, so the pending dossiers there can
        /// be synchronized.
        /// </summary>
        private async Task UpdateDMS(PurchaseDmsResponse content, string dealer)
        {
            try
            {
                _logger.LogInformation("AUE: sincronización de expedientes en Business Pro.");

                string url = _configuration["iDocCarAPI:ServiceApiMaster:UrlBase"];
                // Posts to the PurchaseDMS endpoint of ServiceApiMaster, which is different from
                // the GetPurchaseDMS endpoint used for the fetch.
                string endpoint = _configuration["iDocCarAPI:ServiceApiMaster:EndPoints:PurchaseDMS"];
                // A second ServiceApiMaster token is requested instead of reusing the one from the
                // fetch.
                string token = _token.GetTokenServiceApiMaster(
                    url,
                    _configuration["iDocCarAPI:ServiceApiMaster:grant_type"],
                    _configuration["iDocCarAPI:ServiceApiMaster:scope"],
                    _configuration["iDocCarAPI:ServiceApiMaster:clientId"],
                    _configuration["iDocCarAPI:ServiceApiMaster:clientSecret"]).Result;

                using var client = new RestClient(url);
                // The ZalleTiaSuite response is forwarded as a pre-serialized string, together with
                // the same idDistribuidor header used for the fetch.
                var request = new RestRequest(endpoint, Method.Post)
                    .AddHeader("Authorization", "Bearer " + token)
                    .AddHeader("idDistribuidor", dealer)
                    .AddBody(JsonConvert.SerializeObject(content), null);

                var responseClient = await client.ExecuteAsync(request);
                // As in the fetch, only 200 counts as synchronized.
                if (responseClient.IsSuccessful && responseClient.StatusCode == HttpStatusCode.OK)
                {
                    _logger.LogInformation("AUE: expedientes sincronizados");
                }
                else
                {
                    // A failed sync is only logged. Nothing is retried, and ZalleTiaSuite has
                    // already accepted the dossier by this point.
                    _logger.LogInformation("AUE: error al ejecutar el EndPoint (" + endpoint + ") para sincronizar los expedientes en Business Pro. " + String.Join(" ", responseClient?.ErrorMessage));
                }
            }
            catch (Exception ex)
            {
                // Any exception while building or sending the update is logged and not passed to
                // EnviarUnidadesZalleTiaSuite.
                _logger.LogInformation("Ocurrió un error al ejecutar la tarea programada Agregar Unidad a Expediente: " + ex.Message);
            }
        }
    }
}
