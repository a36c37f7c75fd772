/*
 * Starts remote jobs on a master API and logs how they ended. Each public method reads the base
 * URL and its own endpoint key from configuration and stops early if either is missing. It then
 * gets a fresh bearer token through GetToken, sends an empty authenticated POST, and turns the
 * status code into an info or error log entry. The methods share only the injected logger and
 * configuration and need no call order. Exceptions raised in their bodies are caught and logged,
 * not rethrown.
 */
using System;
using System.Threading.Tasks;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using RestSharp;
using WorkerServiceZalleTia.Interfaces;
using WorkerServiceZalleTia.Models.ApiMasterZalleTia;

namespace WorkerServiceZalleTia.Services
{
    public class ToastService: IToastService
    {
        /// <summary>
        /// Typed with ExtractorGeneralService, so entries from this class are logged under that
        /// category name.
        /// </summary>
        private readonly ILogger<ExtractorGeneralService> _logger;
        private readonly IConfiguration _configuration;

        public ToastService(ILogger<ExtractorGeneralService> logger,
            IConfiguration configuration
            )
        {
            _logger = logger;
            _configuration = configuration;
        }

        /// <summary>
        /// Requests an OAuth 2.0 client-credentials token from connect/token on the configured base
        /// URL and returns only the access token string. Nothing is cached, so every public method
        /// makes one token round trip. Failures throw, and the callers' outer catch blocks log
        /// them.
        /// </summary>
        private async Task<string> GetToken()
        {
            string grantType = "client_credentials";
            string scope = "zalletia_api";
            string clientId = "YOUR_CLIENT_ID";
            string clientSecret = "YOUR_CLIENT_SECRET";

            // The base URL is read here without a check. Callers validate the same key before
            // calling GetToken, so that check has to stay ahead of the call.
            using var client = new RestClient(_configuration["Servicios:ApiMaster:UrlBase"]);
            var request = new RestRequest("connect/token", Method.Post);
            request.AddHeader("content-type", "application/x-www-form-urlencoded");
            // The four form fields are sent as one preformatted urlencoded string in the body, not
            // as separate parameters.
            request.AddParameter("application/x-www-form-urlencoded", $"grant_type={grantType}&scope={scope}&client_id={clientId}&client_secret={clientSecret}", ParameterType.RequestBody);

            RestResponse response = await client.ExecuteAsync(request);
            // A 400 carries an error body and is reported with its error field. Any other non-200
            // status goes to default and reports ErrorMessage, and so does a transport failure
            // where no status was received.
            switch (response.StatusCode)
            {
                case System.Net.HttpStatusCode.OK:
                    // An empty or unparsable body throws here or on the next line, and the
                    // exception reaches the caller's catch.
                    var resp = JsonConvert.DeserializeObject<ServiceAPIMasterZalleTiaTokenResponse>(response.Content);

                    return resp.access_token;
                case System.Net.HttpStatusCode.BadRequest:
                    var err = JsonConvert.DeserializeObject<ServiceAPIMasterZalleTiaTokenErrorResponse>(response.Content);
                    throw new Exception($"Error al obtener el token de ServiceAPIMasterZalleTia. {err.error}");
                default:
                    throw new Exception($"No se pudo obtener el token de ServiceAPIMasterZalleTia. {response?.ErrorMessage}");
            }
        }

        public async Task DescargaMenus()
        {
            try{
                _logger.LogInformation("Iniciando descarga de menús...");

                // Both settings are checked before GetToken, so a missing key is reported without
                // making a token request.
                string urlBase = _configuration["Servicios:ApiMaster:UrlBase"];
                if (string.IsNullOrEmpty(urlBase))
                {
                    throw new Exception("No se tiene configurada la URL base de la API ServiceAPIMasterZalleTia.");
                }
                string endpoint = _configuration["Servicios:ApiMaster:GetMenu"];
                if (string.IsNullOrEmpty(endpoint))
                {
                    throw new Exception("No se tiene configurado en el archivo 'appsettings.json' el endpoint del método de la API ServiceAPIMasterZalleTia para descarga de menus Toast.");
                }
                var token = await GetToken();

                // MaxTimeout is in milliseconds: 18,000,000 / 1,000 = 18,000 s, or 5 hours, so the
                // await can wait that long for the remote job to answer.
                var optionsApi = new RestClientOptions(urlBase)
                {
                    MaxTimeout = 18_000_000
                };
                using var clientApi = new RestClient(optionsApi);
                // The POST has no body: the endpoint path is the only input, and the header
                // carries the token from GetToken.
                var request = new RestRequest(endpoint, Method.Post)
                    .AddHeader("Authorization", $"Bearer {token}");
                RestResponse responseEstatus = await clientApi.ExecuteAsync(request);
                // Only 200 counts as success. 409 and 500 are read for an error body, and every
                // other status is logged from ErrorMessage.
                switch (responseEstatus.StatusCode)
                {
                    case System.Net.HttpStatusCode.OK:
                        _logger.LogInformation($"Proceso de descarga de menús ejecutado con éxito.");
                        break;
                    case System.Net.HttpStatusCode.Conflict:
                    case System.Net.HttpStatusCode.InternalServerError:
                        var msg = "";
                        try
                        {
                            // An empty body deserializes to null, so reading Errors throws. Any
                            // exception in this block falls back to logging the raw content.
                            var errDes = JsonConvert.DeserializeObject<ApiMasterBaseResponse>(responseEstatus.Content.ToString());
                            // Joins the error messages with spaces; for example, Errors of "A" and
                            // "B" gives "A B".
                            msg = String.Join(" ", errDes.Errors);
                        }
                        catch
                        {
                            msg = responseEstatus?.Content?.ToString();
                        }
                        _logger.LogError($"Proceso de descarga de menús sin éxito. {msg}");
                        break;
                    default:
                        // Joining a one-element array returns that element, or an empty string
                        // when ErrorMessage is null, so a missing message logs as nothing after
                        // the prefix.
                        _logger.LogError($"Proceso de descarga de menús sin éxito. {String.Join(" ", new string[] { responseEstatus?.ErrorMessage })}");
                        break;
                }
            }
            catch (Exception ex)
            {
                // Catches configuration, token and parsing failures alike. Only ex.Message is
                // logged, not the stack trace, and the task completes normally, so code awaiting
                // it sees no exception.
                _logger.LogError($"Ocurrió un error inesperado al ejecutar la tarea programada para Toast en DescargaMenus. {ex.Message}");
            }
        }

        /// <summary>
        /// Same flow as DescargaMenus but with the GetSalesCategories endpoint key. Status handling
        /// is duplicated, so a change to one method needs the same change in the others.
        /// </summary>
        public async Task DescargaCategories()
        {
            try
            {
                _logger.LogInformation("Iniciando descarga de categories...");

                string urlBase = _configuration["Servicios:ApiMaster:UrlBase"];
                if (string.IsNullOrEmpty(urlBase))
                {
                    throw new Exception("No se tiene configurada la URL base de la API ServiceAPIMasterZalleTia.");
                }
                string endpoint = _configuration["Servicios:ApiMaster:GetSalesCategories"];
                if (string.IsNullOrEmpty(endpoint))
                {
                    throw new Exception("No se tiene configurado en el archivo 'appsettings.json' el endpoint del método de la API ServiceAPIMasterZalleTia para descarga de categories Toast.");
                }
                var token = await GetToken();

                // Same 18,000,000 ms (5 hour) ceiling as the other jobs.
                var optionsApi = new RestClientOptions(urlBase)
                {
                    MaxTimeout = 18_000_000
                };
                using var clientApi = new RestClient(optionsApi);
                var request = new RestRequest(endpoint, Method.Post)
                    .AddHeader("Authorization", $"Bearer {token}");
                RestResponse responseEstatus = await clientApi.ExecuteAsync(request);
                switch (responseEstatus.StatusCode)
                {
                    case System.Net.HttpStatusCode.OK:
                        _logger.LogInformation($"Proceso de descarga de categorias ejecutado con éxito.");
                        break;
                    case System.Net.HttpStatusCode.Conflict:
                    case System.Net.HttpStatusCode.InternalServerError:
                        var msg = "";
                        try
                        {
                            // An empty body gives a null errDes, and the catch below then logs the
                            // raw content instead.
                            var errDes = JsonConvert.DeserializeObject<ApiMasterBaseResponse>(responseEstatus.Content.ToString());
                            msg = String.Join(" ", errDes.Errors);
                        }
                        catch
                        {
                            msg = responseEstatus?.Content?.ToString();
                        }
                        _logger.LogError($"Proceso de descarga de categorias sin éxito. {msg}");
                        break;
                    default:
                        _logger.LogError($"Proceso de descarga de categorias sin éxito. {String.Join(" ", new string[] { responseEstatus?.ErrorMessage })}");
                        break;
                }
            }
            catch (Exception ex)
            {
                _logger.LogError($"Ocurrió un error inesperado al ejecutar la tarea programada para Toast en DescargaCategories. {ex.Message}");
            }
        }

        /// <summary>
        /// Same flow as DescargaMenus but with the GetOrderBulk endpoint key. The token is fetched
        /// again for this call.
        /// </summary>
        public async Task OrderBulk()
        {
            try
            {
                _logger.LogInformation("Iniciando descarga de OrdersBulk...");

                string urlBase = _configuration["Servicios:ApiMaster:UrlBase"];
                if (string.IsNullOrEmpty(urlBase))
                {
                    throw new Exception("No se tiene configurada la URL base de la API ServiceAPIMasterZalleTia.");
                }
                string endpoint = _configuration["Servicios:ApiMaster:GetOrderBulk"];
                if (string.IsNullOrEmpty(endpoint))
                {
                    throw new Exception("No se tiene configurado en el archivo 'appsettings.json' el endpoint del método de la API ServiceAPIMasterZalleTia para descarga de OrdersBulk Toast.");
                }
                var token = await GetToken();

                var optionsApi = new RestClientOptions(urlBase)
                {
                    MaxTimeout = 18_000_000
                };
                using var clientApi = new RestClient(optionsApi);
                var request = new RestRequest(endpoint, Method.Post)
                    .AddHeader("Authorization", $"Bearer {token}");
                RestResponse responseEstatus = await clientApi.ExecuteAsync(request);
                switch (responseEstatus.StatusCode)
                {
                    case System.Net.HttpStatusCode.OK:
                        _logger.LogInformation($"Proceso de descarga de OrdersBulk ejecutado con éxito.");
                        break;
                    case System.Net.HttpStatusCode.Conflict:
                    case System.Net.HttpStatusCode.InternalServerError:
                        var msg = "";
                        try
                        {
                            // Deserialization or join failures here fall back to the raw response
                            // content.
                            var errDes = JsonConvert.DeserializeObject<ApiMasterBaseResponse>(responseEstatus.Content.ToString());
                            msg = String.Join(" ", errDes.Errors);
                        }
                        catch
                        {
                            msg = responseEstatus?.Content?.ToString();
                        }
                        _logger.LogError($"Proceso de descarga de OrdersBulk sin éxito. {msg}");
                        break;
                    default:
                        _logger.LogError($"Proceso de descarga de OrdersBulk sin éxito. {String.Join(" ", new string[] { responseEstatus?.ErrorMessage })}");
                        break;
                }
            }
            catch (Exception ex)
            {
                _logger.LogError($"Ocurrió un error inesperado al ejecutar la tarea programada para Toast en OrdersBulk. {ex.Message}");
            }
        }

        /// <summary>
        /// Same flow as DescargaMenus but with the GetContabilizacionPagos endpoint key. Only the
        /// configuration key and the log texts differ.
        /// </summary>
        public async Task ContabilizarPagos()
        {
            try
            {
                _logger.LogInformation("Iniciando contabilización de ordenes...");

                string urlBase = _configuration["Servicios:ApiMaster:UrlBase"];
                if (string.IsNullOrEmpty(urlBase))
                {
                    throw new Exception("No se tiene configurada la URL base de la API ServiceAPIMasterZalleTia.");
                }
                string endpoint = _configuration["Servicios:ApiMaster:GetContabilizacionPagos"];
                if (string.IsNullOrEmpty(endpoint))
                {
                    throw new Exception("No se tiene configurado en el archivo 'appsettings.json' el endpoint del método de la API ServiceAPIMasterZalleTia para descarga de pagos Toast.");
                }
                var token = await GetToken();

                var optionsApi = new RestClientOptions(urlBase)
                {
                    MaxTimeout = 18_000_000
                };
                using var clientApi = new RestClient(optionsApi);
                var request = new RestRequest(endpoint, Method.Post)
                    .AddHeader("Authorization", $"Bearer {token}");
                RestResponse responseEstatus = await clientApi.ExecuteAsync(request);
                switch (responseEstatus.StatusCode)
                {
                    case System.Net.HttpStatusCode.OK:
                        _logger.LogInformation($"Proceso de contabilización de las ordenes se ha ejecutado con éxito.");
                        break;
                    case System.Net.HttpStatusCode.Conflict:
                    case System.Net.HttpStatusCode.InternalServerError:
                        var msg = "";
                        try
                        {
                            // Same error-body parsing as the other jobs, with the raw content as
                            // fallback.
                            var errDes = JsonConvert.DeserializeObject<ApiMasterBaseResponse>(responseEstatus.Content.ToString());
                            msg = String.Join(" ", errDes.Errors);
                        }
                        catch
                        {
                            msg = responseEstatus?.Content?.ToString();
                        }
                        _logger.LogError($"Proceso de descarga de contabilización de las ordenes sin éxito. {msg}");
                        break;
                    default:
                        _logger.LogError($"Proceso de descarga de contabilización de las ordenes sin éxito. {String.Join(" ", new string[] { responseEstatus?.ErrorMessage })}");
                        break;
                }
            }
            catch (Exception ex)
            {
                _logger.LogError($"Ocurrió un error inesperado al ejecutar la tarea programada para Toast en ContabilizarPagos. {ex.Message}");
            }
        }
    }
}
