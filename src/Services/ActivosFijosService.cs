/*
 * Runs four scheduled jobs, each of which asks the ServiceAPIMasterZalleTia API to export fixed
 * assets or to import accounting depreciation, disposals, or disposal cancellations. The four
 * public methods follow the same path. Each reads the base URL and its own endpoint from
 * configuration, gets a fresh client-credentials token through GetToken, and sends an empty POST
 * with that bearer token. It then logs the outcome according to the status code. Every exception,
 * including a failed token request, is caught inside the job and logged, so callers never see a
 * failure. No state is kept between calls apart from the injected logger and configuration.
 */
using RestSharp;
using System;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using WorkerServiceZalleTia.Interfaces;
using WorkerServiceZalleTia.Models.ApiMasterZalleTia;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using System.Linq;

namespace WorkerServiceZalleTia.Services
{
    /// <summary>
    /// Has no mutable state, so the four jobs can run in any order. Each job builds its own HTTP
    /// clients and token.
    /// </summary>
    public class ActivosFijosService : IActivosFijosService
    {
        /// <summary>
        /// Logs job progress and every failure. The jobs report problems only through this logger.
        /// </summary>
        private readonly ILogger<ActivosFijosService> _logger;
        /// <summary>
        /// Supplies "Servicios:ApiMaster:UrlBase" and one endpoint key for each job.
        /// </summary>
        private readonly IConfiguration _configuration;

        public ActivosFijosService(ILogger<ActivosFijosService> logger, IConfiguration configuration)
        {
            _logger = logger;
            _configuration = configuration;
        }

        /// <summary>
        /// Método privado para obtener el token de acceso de la API ServiceAPIMasterZalleTia.
        /// </summary>
        /// <returns></returns>
        private async Task<string> GetToken()
        {
            // These credentials are fixed in code rather than read from configuration. Only the
            // URL comes from settings.
            var grantType = "client_credentials";
            var scope = "zalletia_api";
            var clientId = "<client-id>";
            var clientSecret = "<client-secret>";

            // Reads the base URL again without checking it. Callers check it first, so a missing
            // URL is reported by them before this request is built.
            using var clientAPI = new RestClient(_configuration["Servicios:ApiMaster:UrlBase"]);
            var requestToken = new RestRequest("connect/token", Method.Post);
            requestToken.AddHeader("content-type", "application/x-www-form-urlencoded");
            // Sends the credentials as a form-encoded string body. The values are not URL-encoded,
            // so they are sent exactly as written.
            requestToken.AddParameter("application/x-www-form-urlencoded", $"grant_type={grantType}&scope={scope}&client_id={clientId}&client_secret={clientSecret}", ParameterType.RequestBody);

            // ExecuteAsync returns failures in the response instead of throwing, so transport
            // errors reach the default branch below.
            var responseToken = await clientAPI.ExecuteAsync(requestToken);

            switch (responseToken.StatusCode)
            {
                // Only 200 yields a token. The access_token field of the JSON body is returned as
                // is.
                case HttpStatusCode.OK:
                    var responseTokenData = JsonConvert.DeserializeObject<ServiceAPIMasterZalleTiaTokenResponse>(responseToken.Content);
                    return responseTokenData.access_token;

                // A 400 carries an OAuth-style error body. Its error code is added to the
                // exception message, which the calling job logs.
                case HttpStatusCode.BadRequest:
                    var tokenError = JsonConvert.DeserializeObject<ServiceAPIMasterZalleTiaTokenErrorResponse>(responseToken.Content);
                    throw new Exception("Error al obtener el token de ServiceAPIMasterZalleTia. " + tokenError.error);

                // Covers any other status, including failures with no HTTP response, where
                // RestSharp's ErrorMessage explains the cause.
                default:
                    throw new Exception("No se pudo obtener el token de ServiceAPIMasterZalleTia. " + responseToken?.ErrorMessage);
            }
        }

        /// <summary>
        /// Método que ejecuta la tarea programada para exportar los activos fijos.
        /// </summary>
        /// <returns></returns>
        public async Task ExportarActivosFijos()
        {
            // The outer try turns configuration errors, token errors and unexpected exceptions
            // into a single log entry, so the scheduler never sees an exception from this job.
            try
            {
                _logger.LogInformation("Inicia el proceso de exportación de activos fijos.");

                // The base URL is checked before GetToken runs, because GetToken does not check
                // it.
                var urlBase = _configuration["Servicios:ApiMaster:UrlBase"];
                if (string.IsNullOrEmpty(urlBase))
                {
                    throw new Exception("No se tiene configurada la URL base de la API ServiceAPIMasterZalleTia.");
                }

                // Each job has its own endpoint key. Here it is
                // "Servicios:ApiMaster:ExportarActivosFijos".
                var endpoint = _configuration["Servicios:ApiMaster:ExportarActivosFijos"];
                if (string.IsNullOrEmpty(endpoint))
                {
                    throw new Exception("No se tiene configurado en el archivo 'appsettings.json' el endpoint del método de la API ServiceAPIMasterZalleTia para exportar activos fijos.");
                }

                // A new token is requested on every run. No token is cached between jobs or runs.
                var token = await GetToken();

                // MaxTimeout is in milliseconds: 18,000,000 ms / 1,000 = 18,000 s = 5 hours. This
                // lets the API finish a long export inside one request.
                using var clientAPI = new RestClient(new RestClientOptions(urlBase) { MaxTimeout = 18000000 });
                var request = new RestRequest(endpoint, Method.Post)
                    .AddHeader("Authorization", $"Bearer {token}");
                // The POST has no body. The endpoint itself chooses the work, and the token
                // authorizes it.
                var response = await clientAPI.ExecuteAsync(request);

                // Success means exactly 200. Any other 2xx falls to the default branch and is
                // logged as an error.
                switch (response.StatusCode)
                {
                    case HttpStatusCode.OK:
                        _logger.LogInformation("Proceso de exportación de activos fijos ejecutado con éxito.");
                        break;

                    // Treats 409 and 500 as API-reported failures whose body is expected to hold
                    // an Errors list.
                    case HttpStatusCode.Conflict:
                    case HttpStatusCode.InternalServerError:
                        string mensaje = "";

                        // Joins the API's error messages with spaces. For example, Errors ["A",
                        // "B"] gives "A B".
                        try
                        {
                            var messages = JsonConvert.DeserializeObject<ApiMasterBaseResponse>(response.Content.ToString());
                            mensaje = String.Join(" ", messages.Errors);
                        }
                        catch
                        {
                            // If the body is not valid ApiMasterBaseResponse JSON, or Errors
                            // cannot be joined, the raw body text is logged instead.
                            mensaje = response?.Content?.ToString();
                        }

                        _logger.LogError("Proceso de exportación de activos fijos ejecutado sin éxito. " + mensaje);
                        break;

                    // Covers other statuses such as 401 or 404, and requests that got no response.
                    // Only RestSharp's ErrorMessage is logged, not the body.
                    default:
                        _logger.LogError("Proceso de exportación de activos fijos ejecutado sin éxito. " + String.Join(" ", response?.ErrorMessage));
                        break;
                }
            }
            catch (Exception ex)
            {
                // Only ex.Message is logged. The stack trace and inner exceptions are not
                // recorded.
                _logger.LogError("Ocurrió un error inesperado al ejecutar la tarea programada para exportar activos fijos. " + ex.Message);
            }
        }

        /// <summary>
        /// Método que ejecuta la tarea programada para importar los calculos de depreciación contable.
        /// </summary>
        /// <returns></returns>
        public async Task ImportarDepreciacionContable()
        {
            // Follows the same steps as the export job, differing only in the endpoint key and log
            // text.
            try
            {
                _logger.LogInformation("Inicia el proceso de importación de depreciación contable.");

                var urlBase = _configuration["Servicios:ApiMaster:UrlBase"];
                if (string.IsNullOrEmpty(urlBase))
                {
                    throw new Exception("No se tiene configurada la URL base de la API ServiceAPIMasterZalleTia.");
                }

                // The endpoint comes from "Servicios:ApiMaster:ImportarDepreciacionContable".
                var endpoint = _configuration["Servicios:ApiMaster:ImportarDepreciacionContable"];
                if (string.IsNullOrEmpty(endpoint))
                {
                    throw new Exception("No se tiene configurado en el archivo 'appsettings.json' el endpoint del método de la API ServiceAPIMasterZalleTia para importar depreciación contable.");
                }

                var token = await GetToken();

                // Same five-hour limit (18,000,000 ms) as the other jobs.
                using var clientAPI = new RestClient(new RestClientOptions(urlBase) { MaxTimeout = 18000000 });
                var request = new RestRequest(endpoint, Method.Post)
                    .AddHeader("Authorization", $"Bearer {token}");
                var response = await clientAPI.ExecuteAsync(request);

                // As in the export job, only 200 counts as success, and 409 or 500 bodies are
                // parsed for Errors.
                switch (response.StatusCode)
                {
                    case HttpStatusCode.OK:
                        _logger.LogInformation("Proceso de importación de depreciación contable ejecutado con éxito.");
                        break;

                    case HttpStatusCode.Conflict:
                    case HttpStatusCode.InternalServerError:
                        string mensaje = "";

                        try
                        {
                            var messages = JsonConvert.DeserializeObject<ApiMasterBaseResponse>(response.Content.ToString());
                            mensaje = String.Join(" ", messages.Errors);
                        }
                        catch
                        {
                            // Falls back to the raw body when the Errors list cannot be read.
                            mensaje = response?.Content?.ToString();
                        }

                        _logger.LogError("Proceso de importación de depreciación contable ejecutado sin éxito. " + mensaje);
                        break;

                    default:
                        _logger.LogError("Proceso de importación de depreciación contable ejecutado sin éxito. " + String.Join(" ", response?.ErrorMessage));
                        break;
                }
            }
            catch (Exception ex)
            {
                _logger.LogError("Ocurrió un error inesperado al ejecutar la tarea programada para importar depreciación contable. " + ex.Message);
            }
        }

        /// <summary>
        /// Método que ejecuta la tarea programada para importar bajas de activos fijos.
        /// </summary>
        /// <returns></returns>
        public async Task ImportarBajasActivosFijos()
        {
            // Same steps as the other jobs. A failure here does not affect the other three jobs,
            // because each one catches its own exceptions.
            try
            {
                _logger.LogInformation("Inicia el proceso de importación de bajas de activos fijos.");

                var urlBase = _configuration["Servicios:ApiMaster:UrlBase"];
                if (string.IsNullOrEmpty(urlBase))
                {
                    throw new Exception("No se tiene configurada la URL base de la API ServiceAPIMasterZalleTia.");
                }

                // The endpoint comes from "Servicios:ApiMaster:ImportarBajasActivosFijos".
                var endpoint = _configuration["Servicios:ApiMaster:ImportarBajasActivosFijos"];
                if (string.IsNullOrEmpty(endpoint))
                {
                    throw new Exception("No se tiene configurado en el archivo 'appsettings.json' el endpoint del método de la API ServiceAPIMasterZalleTia para importar bajas de activos fijos.");
                }

                // A separate token is fetched for this job even when another job has just run.
                var token = await GetToken();

                using var clientAPI = new RestClient(new RestClientOptions(urlBase) { MaxTimeout = 18000000 });
                var request = new RestRequest(endpoint, Method.Post)
                    .AddHeader("Authorization", $"Bearer {token}");
                var response = await clientAPI.ExecuteAsync(request);

                // Status handling is the same as in the other jobs.
                switch (response.StatusCode)
                {
                    case HttpStatusCode.OK:
                        _logger.LogInformation("Proceso de importación de bajas de activos fijos ejecutado con éxito.");
                        break;

                    case HttpStatusCode.Conflict:
                    case HttpStatusCode.InternalServerError:
                        string mensaje = "";

                        try
                        {
                            var messages = JsonConvert.DeserializeObject<ApiMasterBaseResponse>(response.Content.ToString());
                            mensaje = String.Join(" ", messages.Errors);
                        }
                        catch
                        {
                            mensaje = response?.Content?.ToString();
                        }

                        _logger.LogError("Proceso de importación de bajas de activos fijos ejecutado sin éxito. " + mensaje);
                        break;

                    default:
                        _logger.LogError("Proceso de importación de bajas de activos fijos ejecutado sin éxito. " + String.Join(" ", response?.ErrorMessage));
                        break;
                }
            }
            catch (Exception ex)
            {
                _logger.LogError("Ocurrió un error inesperado al ejecutar la tarea programada para importar bajas de activos fijos. " + ex.Message);
            }
        }

        /// <summary>
        /// Método que ejecuta la tarea programada para importar cancelaciones de bajas de activos fijos.
        /// </summary>
        /// <returns></returns>
        public async Task ImportarCancelacionesBajasActivosFijos()
        {
            // Same steps as the other jobs, for importing disposal cancellations.
            try
            {
                _logger.LogInformation("Inicia el proceso de importación de cancelaciones de bajas de activos fijos.");

                var urlBase = _configuration["Servicios:ApiMaster:UrlBase"];
                if (string.IsNullOrEmpty(urlBase))
                {
                    throw new Exception("No se tiene configurada la URL base de la API ServiceAPIMasterZalleTia.");
                }

                // The endpoint comes from
                // "Servicios:ApiMaster:ImportarCancelacionesBajasActivosFijos".
                var endpoint = _configuration["Servicios:ApiMaster:ImportarCancelacionesBajasActivosFijos"];
                if (string.IsNullOrEmpty(endpoint))
                {
                    throw new Exception("No se tiene configurado en el archivo 'appsettings.json' el endpoint del método de la API ServiceAPIMasterZalleTia para importar cancelaciones de bajas de activos fijos.");
                }

                var token = await GetToken();

                using var clientAPI = new RestClient(new RestClientOptions(urlBase) { MaxTimeout = 18000000 });
                var request = new RestRequest(endpoint, Method.Post)
                    .AddHeader("Authorization", $"Bearer {token}");
                // Long-running call under the same five-hour limit.
                var response = await clientAPI.ExecuteAsync(request);

                switch (response.StatusCode)
                {
                    case HttpStatusCode.OK:
                        _logger.LogInformation("Proceso de importación de cancelaciones de bajas de activos fijos ejecutado con éxito.");
                        break;

                    case HttpStatusCode.Conflict:
                    case HttpStatusCode.InternalServerError:
                        string mensaje = "";

                        try
                        {
                            var messages = JsonConvert.DeserializeObject<ApiMasterBaseResponse>(response.Content.ToString());
                            mensaje = String.Join(" ", messages.Errors);
                        }
                        catch
                        {
                            mensaje = response?.Content?.ToString();
                        }

                        _logger.LogError("Proceso de importación de cancelaciones de bajas de activos fijos ejecutado sin éxito. " + mensaje);
                        break;

                    default:
                        _logger.LogError("Proceso de importación de cancelaciones de bajas de activos fijos ejecutado sin éxito. " + String.Join(" ", response?.ErrorMessage));
                        break;
                }
            }
            catch (Exception ex)
            {
                // Configuration, token and unexpected errors for this job all end here.
                _logger.LogError("Ocurrió un error inesperado al ejecutar la tarea programada para importar cancelaciones de bajas de activos fijos. " + ex.Message);
            }
        }
    }
}
