/*
 * Triggers the master API's dealer-report job. It checks that the base URL and the endpoint are
 * configured, gets a bearer token from the master's connect/token endpoint, and then posts a
 * request with no body to the configured endpoint. GetToken is called only after both settings
 * pass. It throws on any non-OK status, so token problems end in the catch of
 * EnviarReporteDistribuidoresMelvirix. The outcome is reported only through the logger, and
 * nothing is returned.
 */
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using RestSharp;
using System;
using System.Net;
using System.Threading.Tasks;
using WorkerServiceZalleTia.Interfaces;
using WorkerServiceZalleTia.Models.ApiMasterZalleTia;


namespace WorkerServiceZalleTia.Services
{
    /// <summary>
    /// Asks the master API, authenticated with a client-credentials token, to send the dealers'
    /// reports to Melvirix. This class only triggers the request and logs the outcome.
    /// </summary>
    public class ReporteDistribuidoresMarcaService : IReporteDistribuidoresMarcaService
    {
        private readonly ILogger<ReporteDistribuidoresMarcaService> _logger;
        private readonly IConfiguration _configuration;

        public ReporteDistribuidoresMarcaService(ILogger<ReporteDistribuidoresMarcaService> logger, IConfiguration configuration)
        {
            _logger = logger;
            _configuration = configuration;
        }

        /// <summary>
        /// Requests a client-credentials token with a form-encoded body. A 200 reply yields
        /// access_token, and a 400 reply is parsed for its error field and thrown. Any other
        /// status, including a transport failure, is thrown with RestSharp's ErrorMessage. None of
        /// these exceptions is caught here.
        /// </summary>
        private async Task<string> GetToken()
        {
            var grantType = "client_credentials";
            var scope = "zalletia_api";
            var clientId = "<client-id>";
            var clientSecret = "<client-secret>";

            using RestClient client = new RestClient(_configuration["Servicios:ApiMaster:UrlBase"]);
            RestRequest request = new RestRequest("connect/token", Method.Post);
            request.AddHeader("content-type", "application/x-www-form-urlencoded");
            request.AddParameter("application/x-www-form-urlencoded", "grant_type=" + grantType + "&scope=" + scope + "&client_id=" + clientId + "&client_secret=" + clientSecret, ParameterType.RequestBody);
            var response = await client.ExecuteAsync(request);

            switch (response.StatusCode)
            {
                case System.Net.HttpStatusCode.OK:
                    var tokenResponse = JsonConvert.DeserializeObject<ServiceAPIMasterZalleTiaTokenResponse>(response.Content);
                    return tokenResponse.access_token;
                case System.Net.HttpStatusCode.BadRequest:
                    var errorResult = JsonConvert.DeserializeObject<ServiceAPIMasterZalleTiaTokenErrorResponse>(response.Content);
                    throw new Exception("Error al obtener el token de ServiceAPIMasterZalleTia. " + errorResult.error);
                default:
                    throw new Exception("No se pudo obtener el token de ServiceAPIMasterZalleTia. " + response?.ErrorMessage);
            }
        }

        public async Task EnviarReporteDistribuidoresMelvirix()
        {
            try
            {
                _logger.LogInformation("Inicia el proceso de envío de reportes de los distribuidores a Melvirix.");

                var urlBase = _configuration["Servicios:ApiMaster:UrlBase"];

                if (string.IsNullOrEmpty(urlBase))
                {
                    throw new Exception("No se tiene configurada la URL base de la API ServiceAPIMasterZalleTia.");
                }

                var endpoint = _configuration["Servicios:ApiMaster:EnviarReporteDistribuidoresMelvirix"];

                // Both checks throw before any request is made, so a missing setting is logged by
                // the catch and the API is never contacted.
                if (string.IsNullOrEmpty(endpoint))
                {
                    throw new Exception("No se tiene configurado en el archivo 'appsettings.json' el endpoint del método de la API ServiceAPIMasterZalleTia para enviar reportes de los distribuidores a Melvirix.");
                }

                var token = await GetToken();

                // MaxTimeout is in milliseconds: 18000000 ms is 18000 s, which is 5 hours, so a
                // slow report run is awaited for up to that long.
                var options = new RestClientOptions(urlBase)
                {
                    MaxTimeout = 18000000
                };

                using var client = new RestClient(options);
                // The request carries no body, and only the bearer token is sent.
                var request = new RestRequest(endpoint, Method.Post).AddHeader("Authorization", "Bearer " + token);

                var response = await client.ExecuteAsync(request);

                switch (response.StatusCode)
                {
                    case HttpStatusCode.OK:
                        _logger.LogInformation("Proceso de envío de reportes de los distribuidores a Melvirix ejecutado con éxito.");
                        break;
                    // Conflict and InternalServerError replies are read as the master's envelope,
                    // with its Errors joined by spaces. If that parse or join throws, the raw body
                    // is logged instead.
                    case HttpStatusCode.Conflict:
                    case HttpStatusCode.InternalServerError:
                        var message = "";
                        try
                        {
                            var ress = JsonConvert.DeserializeObject<ApiMasterBaseResponse>(response.Content.ToString());
                            message = string.Join(" ", ress.Errors);
                        }
                        catch
                        {
                            message = response?.Content?.ToString();
                        }
                        _logger.LogError("Proceso de envío de reportes de los distribuidores a Melvirix ejecutado sin éxito. " + message);
                        break;
                    default:
                        // Any other status, including a transport failure, is logged with
                        // RestSharp's ErrorMessage rather than with the body.
                        _logger.LogError("Proceso de envío de reportes de los distribuidores a Melvirix ejecutado sin éxito. " + string.Join(" ", response?.ErrorMessage));
                        break;
                }
            }
            catch (Exception ex)
            {
                // Missing settings, token failures and any other exception all end here, and only
                // ex.Message is logged.
                _logger.LogError("Ocurrió un error inesperado al ejecutar la tarea programada para enviar reportes de los distribuidores a Melvirix. " + ex.Message);
            }
        }
    }
}
