/*
 * Makes one authenticated POST to a remote API that checks cancelability and reports any failure
 * through the logger instead of to the caller. ProcesaUuids reads the base URL and endpoint from
 * configuration, then calls GetToken for a client-credentials bearer token, then posts to the
 * endpoint with that token. GetToken must succeed first, because its result fills the
 * Authorization header. Both requests use the same configured base URL.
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
    public class CFDIServices : ICFDIService
    {
        private readonly IConfiguration _configuration;
        private readonly ILogger<CFDIServices> _logger;

        public CFDIServices(IConfiguration configuration, ILogger<CFDIServices> logger)
        {
            _configuration = configuration;
            _logger = logger;
        }

        /// <summary>
        /// Posts a form-encoded client-credentials body to connect/token. A 200 reply is
        /// deserialized and its access_token returned. A 400 reply throws with the server's error
        /// field, and any other status throws with RestSharp's ErrorMessage, so callers get either
        /// a token or an exception.
        /// </summary>
        private async Task<string> GetToken()
        {
            var grant_type = "client_credentials";
            var scope = "zalletia_api";
            var client_id = "YOUR_CLIENT_ID";
            var client_secret = "YOUR_CLIENT_SECRET";

            // The base URL is not checked here; ProcesaUuids checks it for null or empty before
            // calling this method.
            using var client = new RestClient(_configuration["Servicios:ApiMaster:UrlBase"]);

            var request = new RestRequest("connect/token", Method.Post)
                .AddHeader("content-type", "application/x-www-form-urlencoded")
                .AddParameter("application/x-www-form-urlencoded", $"grant_type={grant_type}&scope={scope}&client_id={client_id}&client_secret={client_secret}", ParameterType.RequestBody);

            RestResponse response = await client.ExecuteAsync(request);
            switch (response.StatusCode)
            {
                case HttpStatusCode.OK:
                    var tokenResponseOk = JsonConvert.DeserializeObject<ServiceAPIMasterZalleTiaTokenResponse>(response.Content);
                    return tokenResponseOk.access_token;
                case HttpStatusCode.BadRequest:
                    var tokenResponseBadRequest = JsonConvert.DeserializeObject<ServiceAPIMasterZalleTiaTokenErrorResponse>(response.Content);
                    throw (new Exception("Error al obtener el token de ServiceAPIMasterZalleTia. " + tokenResponseBadRequest.error));
                default:
                    throw (new Exception("No se pudo obtener el token de ServiceAPIMasterZalleTia. " + response?.ErrorMessage));
            }
        }

        public async Task ProcesaUuids()
        {
            var msgRes = "";

            try
            {
                var urlBase = _configuration["Servicios:ApiMaster:UrlBase"];

                // Both configuration checks run before any network call, so a missing setting
                // never triggers a token request.
                if (string.IsNullOrEmpty(urlBase))
                {
                    throw (new Exception($"No se tiene configurada la URL base de la API ServiceAPIMasterZalleTia."));
                }

                var endpoint = _configuration["Servicios:ApiMaster:VerificaCancebilidad"];

                if (string.IsNullOrEmpty(endpoint))
                {
                    throw (new Exception($"No se tiene configurado en el archivo 'appsettings.json' el endpoint del método de la API ServiceAPIMasterZalleTia para la verificación de Cancebilidad."));
                }

                // A failed token request throws, and the outer catch turns it into the logged
                // message, so the main request is skipped.
                var token = await GetToken();

                // RestSharp reads MaxTimeout in milliseconds, so 18,000,000 allows this request up
                // to five hours.
                var clientOptions = new RestClientOptions(urlBase)
                {
                    MaxTimeout = 18000000
                };

                using var client = new RestClient(clientOptions);

                var request = new RestRequest(endpoint, Method.Post)
                    .AddHeader("Authorization", $"Bearer {token}")
                    .AddHeader("dealerKey", "")
                    .AddHeader("uuid", "");

                var response = await client.ExecuteAsync(request);

                // Only a 200 leaves msgRes empty, which is the sole case where nothing is logged.
                switch (response.StatusCode)
                {
                    case HttpStatusCode.OK:
                        break;
                    case HttpStatusCode.Conflict:
                    case HttpStatusCode.InternalServerError:

                        // Conflict and 500 bodies are read as ApiMasterBaseResponse, and its
                        // Errors are joined with spaces, so ["A","B"] becomes "A B". If parsing or
                        // joining throws, the raw response content is used instead.
                        try
                        {
                            var errors = JsonConvert.DeserializeObject<ApiMasterBaseResponse>(response.Content.ToString());
                            msgRes = string.Join(" ", errors.Errors);
                        }
                        catch
                        {
                            msgRes = response?.Content?.ToString();
                        }

                        break;
                    default:
                        msgRes = "Proceso de verificación de Cancebilidad sin éxito. " + string.Join(" ", response?.ErrorMessage);
                        break;
                }
            }
            catch (Exception ex)
            {
                // Every exception, including failures to get the token, ends up as text in msgRes
                // and never propagates out of this method; msgRes is logged below.
                msgRes = $"Ocurrió un error inesperado al ejecutar la tarea programada para la verificación de Cancebilidad. " + ex.Message;
            }

            // Reached after success, handled errors and caught exceptions alike, so each failing
            // run writes exactly one error log entry.
            if (!string.IsNullOrEmpty(msgRes))
            {
                _logger.LogError(msgRes);
            }
        }
    }
}
