/*
 * For every client listed under iDocCarAPI:Clientes, this code fetches pending generic documents
 * from the master API, forwards them to ZalleTiaSuite, and posts ZalleTiaSuite's reply back to the
 * master API. EnviarDocumentosZalleTiaSuite is the entry point and only awaits
 * ObtenerDocumentosApiMaster, which runs the per-client loop and calls EnviarZalleTiaSuite and
 * then SincronizarApimaster, in that order. A client's Name is sent as the IdDealer header on
 * master calls, and its ClientId is sent as the OrganizedUnitCode header to ZalleTiaSuite.
 * Failures are logged rather than thrown, and non-success HTTP responses are logged together with
 * the endpoint and RestSharp's error message.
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
    public class DocumentosGenericosService : IDocumentosGenericosService
    {
        private readonly ILogger<DocumentosGenericosService> _logger;
        private readonly IConfiguration _configuration;

        public DocumentosGenericosService(ILogger<DocumentosGenericosService> logger, IConfiguration configuration)
        {
            _logger = logger;
            _configuration = configuration;
        }

        public async Task EnviarDocumentosZalleTiaSuite()
        {
            // The list returned by the loop is not used here; awaiting only makes this task finish
            // after every client has been processed.
            await ObtenerDocumentosApiMaster();
        }

        private async Task<List<DocumentosGenericosRequest>> ObtenerDocumentosApiMaster()
        {
            // The variable is reassigned for each client that gets a successful response, so the
            // list returned holds only the latest such client's documents; for example, with
            // clients A then B both succeeding, B's list replaces A's.
            List<DocumentosGenericosRequest> genericoDocuments = new List<DocumentosGenericosRequest>();

            try
            {
                // If the section is absent, Get returns null and the foreach throws, which the
                // outer catch logs before the empty list is returned.
                var clients = _configuration.GetSection("iDocCarAPI:Clientes").Get<List<ClientsSettings>>();

                // Each client has its own try, so an exception for one client is logged and the
                // clients after it still run.
                foreach (var client in clients)
                {
                    try
                    {
                        _logger.LogInformation("Proceso Subida Documentos Genéricos (SDG) iniciado...");

                        _logger.LogInformation("Cliente: " + client.ClientId + " (" + client.Name + ")");

                        // All clients share the same master URL and endpoint and differ only in
                        // the IdDealer header sent below.
                        string urlBase = _configuration["iDocCarAPI:ServiceApiMaster:UrlBase"];
                        string endpoint = _configuration["iDocCarAPI:ServiceApiMaster:EndPoints:GetUploadExternalFile"];

                        using var restClient = new RestClient(urlBase);

                        var request = new RestRequest(endpoint, Method.Get);

                        request.AddHeader("Content-Type", "application/json");

                        request.AddHeader("IdDealer", client.Name);

                        var response = await restClient.ExecuteAsync(request);

                        if (response.IsSuccessful)
                        {
                            genericoDocuments = JsonConvert.DeserializeObject<List<DocumentosGenericosRequest>>(response.Content.ToString());

                            // A response body of JSON null deserializes to null, so it is replaced
                            // with an empty list to keep Any() from throwing.
                            if (genericoDocuments == null)
                            {
                                genericoDocuments = new List<DocumentosGenericosRequest>();
                            }

                            if (genericoDocuments.Any())
                            {
                                string json = JsonConvert.SerializeObject(genericoDocuments);

                                _logger.LogInformation("SDG: documentos genéricos pendientes de Business Pro. " + json);

                                // The documents are sent as one serialized array, with ClientId
                                // passed as the organized unit code.
                                string resEnvioZalleTia = await EnviarZalleTiaSuite(json, client.ClientId);

                                // An empty result means the ZalleTiaSuite call failed or threw,
                                // and in that case nothing is posted back to the master API for
                                // this client.
                                if (!string.IsNullOrEmpty(resEnvioZalleTia))
                                {
                                    // The raw ZalleTiaSuite response body is forwarded unchanged
                                    // as the request body for the master upload endpoint.
                                    await SincronizarApimaster(resEnvioZalleTia, client.Name);
                                }
                            }
                            else
                            {
                                _logger.LogInformation("SDG: no se encontraron documentos genéricos pendientes por enviar.");
                            }
                        }
                        else
                        {
                            _logger.LogInformation("SDG: error al ejecutar el EndPoint (" + endpoint + ") para recuperar los documentos genéricos de Business Pro. " + string.Join(" ", response?.ErrorMessage));
                        }
                    }
                    catch (Exception ex)
                    {
                        // Logging here instead of rethrowing lets the loop move on to the next
                        // client.
                        _logger.LogError("Ocurrió un error al ejecutar la tarea programada Subida Documentos Genéricos: " + ex.Message);
                    }
                }
            }
            catch (Exception ex)
            {
                _logger.LogInformation("Ocurrió un error al ejecutar la tarea programada Subida Documentos Genéricos: " + ex.Message);
            }

            return genericoDocuments;
        }

        /// <summary>
        /// Only the outcome is logged and nothing is returned, so the caller cannot tell whether
        /// this synchronization succeeded.
        /// </summary>
        private async Task SincronizarApimaster(string json, string dealer)
        {
            try
            {
                _logger.LogInformation("SDG: sincronización de documentos en Business Pro.");

                string urlBase = _configuration["iDocCarAPI:ServiceApiMaster:UrlBase"];
                string endpoint = _configuration["iDocCarAPI:ServiceApiMaster:EndPoints:UploadExternalFile"];

                using var client = new RestClient(urlBase);

                var request = new RestRequest(endpoint, Method.Post);

                request.AddHeader("Content-Type", "application/json");
                request.AddHeader("IdDealer", dealer);
                // The argument is already JSON text produced elsewhere, not an object to be
                // serialized here.
                request.AddJsonBody(json);

                var response = await client.ExecuteAsync(request);

                if (response.IsSuccessful)
                {
                    _logger.LogInformation("SDG: documentos sincronizados");
                }
                else
                {
                    _logger.LogInformation("SDG: error al ejecutar el EndPoint (" + endpoint + ") para sincronizar los documentos en Business Pro. " + string.Join(" ", response?.ErrorMessage));
                }
            }
            catch (Exception ex)
            {
                _logger.LogInformation("Ocurrió un error al ejecutar la tarea programada Subida Documentos Genéricos: " + ex.Message);
            }
        }

        /// <summary>
        /// On a successful status this returns the response body, and otherwise it returns an empty
        /// string, which the caller uses as its failure signal.
        /// </summary>
        private async Task<string> EnviarZalleTiaSuite(string json, string organizedUnitCode)
        {
            var result = string.Empty;

            try
            {
                _logger.LogInformation("SDG: envío de documentos genéricos a ZalleTiaSuite.");

                string urlBase = _configuration["iDocCarAPI:ZalleTiaSuite:UrlBase"];
                string endpoint = _configuration["iDocCarAPI:ZalleTiaSuite:EndPoints:UploadExternalFile"];

                using var client = new RestClient(urlBase);

                var request = new RestRequest(endpoint, Method.Post);

                request.AddHeader("Content-Type", "application/json");
                // ZalleTiaSuite identifies the target client by this header rather than by the
                // IdDealer header used for master calls.
                request.AddHeader("OrganizedUnitCode", organizedUnitCode);
                request.AddJsonBody(json);

                var response = await client.ExecuteAsync(request);

                if (response.IsSuccessful)
                {
                    _logger.LogInformation("SDG: respuesta ZalleTiaSuite-iDocCar. " + response.Content);

                    result = response.Content.ToString();
                }
                else
                {
                    _logger.LogInformation("SDG: error al ejecutar el EndPoint (" + endpoint + ") para enviar los documentos a ZalleTiaSuite. " + string.Join(" ", response?.ErrorMessage));
                }
            }
            catch (Exception ex)
            {
                _logger.LogInformation("Ocurrió un error al ejecutar la tarea programada Subida Documentos Genéricos: " + ex.Message);
            }

            return result;
        }
    }
}
