/*
 * Runs a set of remote extraction jobs by posting to configured API endpoints and logging how each
 * one ended. The class implements the service interface with eight public methods that share one
 * shape: read the base URL and an endpoint path from configuration, get a bearer token through the
 * private GetToken, send an empty POST with a long timeout, and turn the status code into an
 * information or error log entry. Each public method requests its own token, and nothing is cached
 * between calls. The only shared state is the injected logger and configuration. Failures inside a
 * public method are logged rather than thrown.
 */
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using RestSharp;
using System;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using WorkerServiceZalleTia.Models.ApiMasterZalleTia;

namespace WorkerServiceZalleTia.Services
{
    /// <summary>
    /// Keeps no mutable state of its own, so its methods can run in any order or side by side. Each
    /// call rebuilds its REST client and token from the configuration values it reads at that
    /// moment.
    /// </summary>
    public class ExtractorGeneralService : Interfaces.IExtractorGeneralService
    {
        /// <summary>
        /// Receives every start, success, failure and unexpected-error message. The public methods
        /// return a plain Task with no result, so these log entries are the only record of an
        /// outcome.
        /// </summary>
        private readonly ILogger<ExtractorGeneralService> _logger;

        /// <summary>
        /// Supplies the base URL under Servicios:ApiMaster:UrlBase and one endpoint key per
        /// extraction method. Values are read on every call rather than once in the constructor.
        /// </summary>
        private readonly IConfiguration _configuration;

        /// <summary>
        /// Both dependencies are stored as given, without null checks. A null configuration would
        /// only surface when a public method first reads from it inside its try block, where it is
        /// logged.
        /// </summary>
        public ExtractorGeneralService(
            ILogger<ExtractorGeneralService> logger,
            IConfiguration configuration)
        {
            _logger = logger;
            _configuration = configuration;
        }

        /// <summary>
        /// Gets an access token with an OAuth 2.0 client-credentials request to the connect/token
        /// path under the same base URL the extraction endpoints use. It returns only on a 200
        /// response and throws on any other status. Each public method calls it only after
        /// validating its own settings and lets any thrown exception reach that method's outer
        /// catch. It does not check the base URL itself and relies on that earlier validation.
        /// </summary>
        private async Task<string> GetToken()
        {
            // These four values make up the form body. The client identifier and secret travel in
            // the body, not in an Authorization header.
            string grant_type = "client_credentials";
            string scope_Api = "zalletia_api";
            string client_id = "YOUR_CLIENT_ID";
            string client_secret = "YOUR_CLIENT_SECRET";

            using RestClient clientApi = new RestClient(_configuration["Servicios:ApiMaster:UrlBase"]);
            // The relative path connect/token is resolved against the configured base URL. The
            // token service is therefore expected on the same host and base path as the extraction
            // endpoints.
            RestRequest requestToken = new RestRequest("connect/token", Method.Post);
            requestToken.AddHeader("content-type", "application/x-www-form-urlencoded");
            // The content-type header and the raw body parameter both declare a URL-encoded form.
            // The body is built by interpolation, producing
            // grant_type=client_credentials&scope=zalletia_api followed by the two client fields,
            // with values inserted exactly as written.
            requestToken.AddParameter("application/x-www-form-urlencoded", $"grant_type={grant_type}&scope={scope_Api}&client_id={client_id}&client_secret={client_secret}", ParameterType.RequestBody);

            // RestSharp's ExecuteAsync reports HTTP errors and transport failures through the
            // returned response instead of throwing. That is why the result is classified by
            // status code below.
            RestResponse responseToken = await clientApi.ExecuteAsync(requestToken);

            switch (responseToken.StatusCode)
            {
                case HttpStatusCode.OK:
                    // The JSON body is mapped to the token response model, and only its
                    // access_token field is used. A fresh token is requested for every extraction,
                    // so nothing else from the response is kept.
                    ServiceAPIMasterZalleTiaTokenResponse dataResponse = JsonConvert.DeserializeObject<ServiceAPIMasterZalleTiaTokenResponse>(responseToken.Content);
                    return dataResponse.access_token;
                // A 400 from an OAuth token endpoint carries an error body. Its error field, for
                // example invalid_client, is put into the exception text so the caller's log entry
                // names the reason.
                case HttpStatusCode.BadRequest:
                    ServiceAPIMasterZalleTiaTokenErrorResponse dataErrorResponse = JsonConvert.DeserializeObject<ServiceAPIMasterZalleTiaTokenErrorResponse>(responseToken.Content);
                    throw new Exception($"Error al obtener el token de ServiceAPIMasterZalleTia. {dataErrorResponse.error}");
                default:
                    // Any other status lands here, including 0 when no response was received. In
                    // that case ErrorMessage holds the transport error; for an HTTP error status
                    // it may be empty, leaving only the fixed text.
                    throw new Exception($"No se pudo obtener el token de ServiceAPIMasterZalleTia. {responseToken?.ErrorMessage}");
            }
        }

        /// <summary>
        /// Este método tiene por objetivo ejecutar la extracción de la información de
        /// movimiento de inventario de vehículos nuevos con ZalleTia.
        /// </summary>
        public async Task ExtraerInformacionInventarioVehiculosNuevos()
        {
            // Every step sits inside this try: configuration reads, the token request and the call
            // itself. A missing setting, a token failure or a network exception therefore ends as
            // one error log entry, and the returned Task completes normally.
            try
            {
                _logger.LogInformation($"Inicia el proceso de extracción de información de inventario de vehículos nuevos.");

                // Read again on each call. GetToken reads the same key, so the token request and
                // the extraction request go to one host.
                string urlBase = _configuration["Servicios:ApiMaster:UrlBase"];

                // Checked before the token is requested, so a missing base URL is reported with
                // this message instead of failing inside GetToken. An empty string is treated the
                // same as an absent key.
                if (string.IsNullOrEmpty(urlBase))
                {
                    throw new Exception($"No se tiene configurada la URL base de la API ServiceAPIMasterZalleTia.");
                }

                // Each extraction method has its own key under Servicios:ApiMaster, and only the
                // last segment differs between them.
                string endpoint = _configuration["Servicios:ApiMaster:ExtraerInformacionInventarioVehiculosNuevos"];

                if (string.IsNullOrEmpty(endpoint))
                {
                    throw new Exception($"No se tiene configurado en el archivo 'appsettings.json' el endpoint del método de la API ServiceAPIMasterZalleTia para extraer información de inventario de vehículos nuevos.");
                }

                // Requested only after both settings pass, so incomplete configuration never
                // triggers a token call. An exception from GetToken skips the request and goes
                // straight to the outer catch.
                string token = await GetToken();

                // RestSharp's MaxTimeout is in milliseconds, so 18,000,000 gives the server 18,000
                // seconds, which is five hours, to finish before the client stops waiting.
                var options = new RestClientOptions(urlBase)
                {
                    MaxTimeout = 18000000,
                };

                using RestClient client = new RestClient(options);
                // The endpoint is a path relative to the base URL. The POST carries no body or
                // query parameters, so the endpoint alone selects the job.
                RestRequest request = new RestRequest(endpoint, Method.Post);
                // The bearer token from GetToken is the only credential sent on this request.
                request.AddHeader("Authorization", $"Bearer {token}");
                RestResponse responseEndpoint = await client.ExecuteAsync(request);

                // Three outcomes are told apart. A 200 is success. A 409 or 500 is a failure whose
                // body is parsed for an error list. Every other status, including 0 for no
                // response, is a failure described only by RestSharp's error message.
                switch (responseEndpoint.StatusCode)
                {
                    case HttpStatusCode.OK:
                        _logger.LogInformation($"Proceso de extracción de información de inventario de vehículos nuevos ejecutado con éxito.");
                        break;
                    case HttpStatusCode.Conflict:
                    case HttpStatusCode.InternalServerError:

                        // Starts empty and is replaced either by the joined error list or by the
                        // raw body text.
                        string errorResponse = "";

                        try
                        {
                            // The body is parsed as the API's base response, and its Errors
                            // entries are joined with single spaces. For example, errors "A" and
                            // "B" are logged as "A B".
                            ApiMasterBaseResponse responseScrap = JsonConvert.DeserializeObject<ApiMasterBaseResponse>(responseEndpoint.Content.ToString());
                            errorResponse = string.Join(" ", responseScrap.Errors);
                        }
                        catch
                        {
                            // Reached when the body is missing, is not JSON matching the model, or
                            // parses to nothing usable. The raw body text is logged instead, and a
                            // null body leaves the end of the message empty.
                            errorResponse = responseEndpoint?.Content?.ToString();
                        }

                        _logger.LogError($"Proceso de extracción de información de inventario de vehículos nuevos ejecutado sin éxito. {errorResponse}");
                        break;
                    default:
                        // Joining a single string returns that string, so this logs RestSharp's
                        // ErrorMessage unchanged. For an HTTP status other than 409 or 500, that
                        // message may be empty.
                        _logger.LogError($"Proceso de extracción de información de inventario de vehículos nuevos ejecutado sin éxito. {string.Join(" ", responseEndpoint?.ErrorMessage)}");
                        break;
                }
            }
            catch (Exception ex)
            {
                // Only the exception message is logged, not the exception object, so the stack
                // trace is lost. The method then returns without rethrowing.
                _logger.LogError($"Ocurrió un error inesperado al ejecutar la tarea programada para extraer información de inventario de vehículos nuevos. {ex.Message}");
            }
        }

        /// <summary>
        /// Este método tiene por objetivo ejecutar la extracción de la información de
        /// movimiento de inventario de vehículos seminuevos con ZalleTia.
        /// </summary>
        public async Task ExtraerInformacionInventarioVehiculosSeminuevos()
        {
            // Follows the same sequence as the new-vehicle inventory method and differs only in
            // the endpoint key and log texts. Any change to the flow has to be repeated in each of
            // the eight methods.
            try
            {
                _logger.LogInformation($"Inicia el proceso de extracción de información de inventario de vehículos seminuevos.");

                string urlBase = _configuration["Servicios:ApiMaster:UrlBase"];

                if (string.IsNullOrEmpty(urlBase))
                {
                    throw new Exception($"No se tiene configurada la URL base de la API ServiceAPIMasterZalleTia.");
                }

                // An empty or absent value for this key stops the method with an error log before
                // any network call is made.
                string endpoint = _configuration["Servicios:ApiMaster:ExtraerInformacionInventarioVehiculosSeminuevos"];

                if (string.IsNullOrEmpty(endpoint))
                {
                    throw new Exception($"No se tiene configurado en el archivo 'appsettings.json' el endpoint del método de la API ServiceAPIMasterZalleTia para extraer información de inventario de vehículos seminuevos.");
                }

                // Each call gets a new token, so running two extraction methods one after the
                // other makes two token requests.
                string token = await GetToken();

                // Uses the same five-hour limit as the other methods; changing it here affects
                // only this job.
                var options = new RestClientOptions(urlBase)
                {
                    MaxTimeout = 18000000,
                };

                using RestClient client = new RestClient(options);
                RestRequest request = new RestRequest(endpoint, Method.Post);
                request.AddHeader("Authorization", $"Bearer {token}");
                // Awaited to completion, so the returned task stays pending for as long as the
                // server takes, up to the timeout.
                RestResponse responseEndpoint = await client.ExecuteAsync(request);

                switch (responseEndpoint.StatusCode)
                {
                    case HttpStatusCode.OK:
                        _logger.LogInformation($"Proceso de extracción de información de inventario de vehículos seminuevos ejecutado con éxito.");
                        break;
                    // Conflict and InternalServerError share one branch, and both bodies are read
                    // with the same error model.
                    case HttpStatusCode.Conflict:
                    case HttpStatusCode.InternalServerError:

                        string errorResponse = "";

                        try
                        {
                            ApiMasterBaseResponse responseScrap = JsonConvert.DeserializeObject<ApiMasterBaseResponse>(responseEndpoint.Content.ToString());
                            errorResponse = string.Join(" ", responseScrap.Errors);
                        }
                        catch
                        {
                            // The null-conditional chain keeps this fallback from throwing a
                            // second time when the body is null.
                            errorResponse = responseEndpoint?.Content?.ToString();
                        }

                        _logger.LogError($"Proceso de extracción de información de inventario de vehículos seminuevos ejecutado sin éxito. {errorResponse}");
                        break;
                    default:
                        // A timed-out request also falls into this branch, because no HTTP status
                        // is received.
                        _logger.LogError($"Proceso de extracción de información de inventario de vehículos seminuevos ejecutado sin éxito. {string.Join(" ", responseEndpoint?.ErrorMessage)}");
                        break;
                }
            }
            catch (Exception ex)
            {
                // Configuration, token and transport errors all end here with the same message
                // prefix, so the text after it is what tells them apart.
                _logger.LogError($"Ocurrió un error inesperado al ejecutar la tarea programada para extraer información de inventario de vehículos seminuevos. {ex.Message}");
            }
        }

        /// <summary>
        /// Este método tiene por objetivo ejecutar la extracción de la información de
        /// inventario de refacciones con ZalleTia.
        /// </summary>
        public async Task ExtraerInformacionInventarioRefacciones()
        {
            // Same flow as the vehicle methods, applied to the parts inventory endpoint key.
            try
            {
                _logger.LogInformation($"Inicia el proceso de extracción de información de inventario de refacciones.");

                string urlBase = _configuration["Servicios:ApiMaster:UrlBase"];

                if (string.IsNullOrEmpty(urlBase))
                {
                    throw new Exception($"No se tiene configurada la URL base de la API ServiceAPIMasterZalleTia.");
                }

                // Only this key differs from the other methods. The base URL and the token request
                // are shared with every other extraction.
                string endpoint = _configuration["Servicios:ApiMaster:ExtraerInformacionInventarioRefacciones"];

                if (string.IsNullOrEmpty(endpoint))
                {
                    throw new Exception($"No se tiene configurado en el archivo 'appsettings.json' el endpoint del método de la API ServiceAPIMasterZalleTia para extraer información de inventario de refacciones.");
                }

                // A token failure is logged by the outer catch with this method's unexpected-error
                // text, not with the token error text alone, because GetToken's exception message
                // is appended to it.
                string token = await GetToken();

                // A new options object is built per call, so the timeout is not shared with the
                // client used inside GetToken, which keeps RestSharp's default.
                var options = new RestClientOptions(urlBase)
                {
                    MaxTimeout = 18000000,
                };

                using RestClient client = new RestClient(options);
                RestRequest request = new RestRequest(endpoint, Method.Post);
                request.AddHeader("Authorization", $"Bearer {token}");
                // Runs after the token is obtained. If the server takes longer than the token
                // remains valid, that does not matter here, because the token is sent only once,
                // at the start of the request.
                RestResponse responseEndpoint = await client.ExecuteAsync(request);

                // Only 200 counts as success. Any other 2xx status, such as 204, falls to the
                // default branch and is logged as a failure.
                switch (responseEndpoint.StatusCode)
                {
                    case HttpStatusCode.OK:
                        _logger.LogInformation($"Proceso de extracción de información de inventario de refacciones ejecutado con éxito.");
                        break;
                    case HttpStatusCode.Conflict:
                    case HttpStatusCode.InternalServerError:

                        string errorResponse = "";

                        try
                        {
                            // Calling ToString on Content, which is already a string, throws when
                            // Content is null. That exception is caught just below, and the
                            // fallback is used.
                            ApiMasterBaseResponse responseScrap = JsonConvert.DeserializeObject<ApiMasterBaseResponse>(responseEndpoint.Content.ToString());
                            errorResponse = string.Join(" ", responseScrap.Errors);
                        }
                        catch
                        {
                            errorResponse = responseEndpoint?.Content?.ToString();
                        }

                        _logger.LogError($"Proceso de extracción de información de inventario de refacciones ejecutado sin éxito. {errorResponse}");
                        break;
                    default:
                        // A 401 from an expired or rejected token also ends here, with whatever
                        // message RestSharp supplies.
                        _logger.LogError($"Proceso de extracción de información de inventario de refacciones ejecutado sin éxito. {string.Join(" ", responseEndpoint?.ErrorMessage)}");
                        break;
                }
            }
            catch (Exception ex)
            {
                // Reached, for example, when the base URL is missing, GetToken throws, or a fault
                // occurs before any response.
                _logger.LogError($"Ocurrió un error inesperado al ejecutar la tarea programada para extraer información de inventario de refacciones. {ex.Message}");
            }
        }

        /// <summary>
        /// Este método tiene por objetivo ejecutar la extracción de la información de
        /// venta de refacciones con ZalleTia.
        /// </summary>
        public async Task ExtraerInformacionVentaRefacciones()
        {
            // Sales of parts use the same request and logging shape as every other extraction.
            // Only the configuration key and the subject named in the log texts differ.
            try
            {
                _logger.LogInformation($"Inicia el proceso de extracción de información de venta de refacciones.");

                string urlBase = _configuration["Servicios:ApiMaster:UrlBase"];

                if (string.IsNullOrEmpty(urlBase))
                {
                    throw new Exception($"No se tiene configurada la URL base de la API ServiceAPIMasterZalleTia.");
                }

                // Reading a missing key from IConfiguration yields null, which the check below
                // rejects like an empty value.
                string endpoint = _configuration["Servicios:ApiMaster:ExtraerInformacionVentaRefacciones"];

                if (string.IsNullOrEmpty(endpoint))
                {
                    throw new Exception($"No se tiene configurado en el archivo 'appsettings.json' el endpoint del método de la API ServiceAPIMasterZalleTia para extraer información de venta de refacciones.");
                }

                // Called after validation. Swapping this line with the checks above would send
                // token requests even when the job cannot run.
                string token = await GetToken();

                // The base URL is passed through the options object so the timeout can be set when
                // the client is created.
                var options = new RestClientOptions(urlBase)
                {
                    MaxTimeout = 18000000,
                };

                using RestClient client = new RestClient(options);
                RestRequest request = new RestRequest(endpoint, Method.Post);
                request.AddHeader("Authorization", $"Bearer {token}");
                // No cancellation token is passed, so only the timeout can end a long wait.
                RestResponse responseEndpoint = await client.ExecuteAsync(request);

                switch (responseEndpoint.StatusCode)
                {
                    case HttpStatusCode.OK:
                        _logger.LogInformation($"Proceso de extracción de información de venta de refacciones ejecutado con éxito.");
                        break;
                    case HttpStatusCode.Conflict:
                    // A 500 body that is an HTML error page rather than JSON fails to parse, and
                    // the whole page text is logged by the fallback.
                    case HttpStatusCode.InternalServerError:

                        string errorResponse = "";

                        try
                        {
                            ApiMasterBaseResponse responseScrap = JsonConvert.DeserializeObject<ApiMasterBaseResponse>(responseEndpoint.Content.ToString());
                            errorResponse = string.Join(" ", responseScrap.Errors);
                        }
                        catch
                        {
                            // Whatever the parse failure was, it is discarded here, and only the
                            // raw body is kept.
                            errorResponse = responseEndpoint?.Content?.ToString();
                        }

                        _logger.LogError($"Proceso de extracción de información de venta de refacciones ejecutado sin éxito. {errorResponse}");
                        break;
                    default:
                        // The fixed text is logged even when ErrorMessage is null, because joining
                        // a null element gives an empty string.
                        _logger.LogError($"Proceso de extracción de información de venta de refacciones ejecutado sin éxito. {string.Join(" ", responseEndpoint?.ErrorMessage)}");
                        break;
                }
            }
            catch (Exception ex)
            {
                // Because this catch swallows the exception, a scheduler calling this method
                // cannot tell success from failure by awaiting it.
                _logger.LogError($"Ocurrió un error inesperado al ejecutar la tarea programada para extraer información de venta de refacciones. {ex.Message}");
            }
        }

        /// <summary>
        /// Este método tiene por objetivo ejecutar la extracción de la información de
        /// venta de vehículos nuevos con ZalleTia.
        /// </summary>
        public async Task ExtraerInformacionVentaVehiculosNuevos()
        {
            // New-vehicle sales extraction uses the same flow, with its own configuration key.
            try
            {
                _logger.LogInformation($"Inicia el proceso de extracción de información de venta de vehículos nuevos.");

                string urlBase = _configuration["Servicios:ApiMaster:UrlBase"];

                if (string.IsNullOrEmpty(urlBase))
                {
                    throw new Exception($"No se tiene configurada la URL base de la API ServiceAPIMasterZalleTia.");
                }

                // Renaming this key in configuration without changing the string here makes every
                // run stop at the check below.
                string endpoint = _configuration["Servicios:ApiMaster:ExtraerInformacionVentaVehiculosNuevos"];

                if (string.IsNullOrEmpty(endpoint))
                {
                    throw new Exception($"No se tiene configurado en el archivo 'appsettings.json' el endpoint del método de la API ServiceAPIMasterZalleTia para extraer información de venta de vehículos nuevos.");
                }

                // The token endpoint and the extraction endpoint both use the base URL read at the
                // top of this method. They therefore stay consistent within one call even if
                // configuration reloads between calls.
                string token = await GetToken();

                // Five hours, as in every other extraction method.
                var options = new RestClientOptions(urlBase)
                {
                    MaxTimeout = 18000000,
                };

                using RestClient client = new RestClient(options);
                RestRequest request = new RestRequest(endpoint, Method.Post);
                request.AddHeader("Authorization", $"Bearer {token}");
                // The response is inspected only for its status code, and on success its body is
                // not read at all.
                RestResponse responseEndpoint = await client.ExecuteAsync(request);

                switch (responseEndpoint.StatusCode)
                {
                    case HttpStatusCode.OK:
                        _logger.LogInformation($"Proceso de extracción de información de venta de vehículos nuevos ejecutado con éxito.");
                        break;
                    // Both statuses go through the parse-then-fallback sequence below.
                    case HttpStatusCode.Conflict:
                    case HttpStatusCode.InternalServerError:

                        string errorResponse = "";

                        try
                        {
                            // If the model parses but its error list is empty, the joined text is
                            // empty and the log line ends after the fixed message.
                            ApiMasterBaseResponse responseScrap = JsonConvert.DeserializeObject<ApiMasterBaseResponse>(responseEndpoint.Content.ToString());
                            errorResponse = string.Join(" ", responseScrap.Errors);
                        }
                        catch
                        {
                            errorResponse = responseEndpoint?.Content?.ToString();
                        }

                        _logger.LogError($"Proceso de extracción de información de venta de vehículos nuevos ejecutado sin éxito. {errorResponse}");
                        break;
                    default:
                        // Covers any status not listed above, such as 400, 401, 403 and 404, as
                        // well as missing responses.
                        _logger.LogError($"Proceso de extracción de información de venta de vehículos nuevos ejecutado sin éxito. {string.Join(" ", responseEndpoint?.ErrorMessage)}");
                        break;
                }
            }
            catch (Exception ex)
            {
                // The prefix names the job, which tells these entries apart from those of the
                // other seven methods.
                _logger.LogError($"Ocurrió un error inesperado al ejecutar la tarea programada para extraer información de venta de vehículos nuevos. {ex.Message}");
            }
        }

        /// <summary>
        /// Este método tiene por objetivo ejecutar la extracción de la información de
        /// venta de vehículos seminuevos con ZalleTia.
        /// </summary>
        public async Task ExtraerInformacionVentaVehiculosSeminuevos()
        {
            // Used-vehicle sales extraction, again with the shared flow and its own endpoint key.
            try
            {
                _logger.LogInformation($"Inicia el proceso de extracción de información de venta de vehículos seminuevos.");

                string urlBase = _configuration["Servicios:ApiMaster:UrlBase"];

                if (string.IsNullOrEmpty(urlBase))
                {
                    throw new Exception($"No se tiene configurada la URL base de la API ServiceAPIMasterZalleTia.");
                }

                // An endpoint value is expected to be a path relative to the base URL, not a
                // second full address.
                string endpoint = _configuration["Servicios:ApiMaster:ExtraerInformacionVentaVehiculosSeminuevos"];

                if (string.IsNullOrEmpty(endpoint))
                {
                    throw new Exception($"No se tiene configurado en el archivo 'appsettings.json' el endpoint del método de la API ServiceAPIMasterZalleTia para extraer información de venta de vehículos seminuevos.");
                }

                // Any exception raised while getting the token ends this method before a client
                // for the endpoint is created.
                string token = await GetToken();

                // The long timeout applies only to this extraction request, not to the token
                // request made just before.
                var options = new RestClientOptions(urlBase)
                {
                    MaxTimeout = 18000000,
                };

                using RestClient client = new RestClient(options);
                RestRequest request = new RestRequest(endpoint, Method.Post);
                request.AddHeader("Authorization", $"Bearer {token}");
                // Awaiting here holds the calling task until the server responds or the five-hour
                // limit passes.
                RestResponse responseEndpoint = await client.ExecuteAsync(request);

                switch (responseEndpoint.StatusCode)
                {
                    case HttpStatusCode.OK:
                        _logger.LogInformation($"Proceso de extracción de información de venta de vehículos seminuevos ejecutado con éxito.");
                        break;
                    case HttpStatusCode.Conflict:
                    // The same error-list model is used for 409 and 500 in all eight methods.
                    case HttpStatusCode.InternalServerError:

                        string errorResponse = "";

                        try
                        {
                            ApiMasterBaseResponse responseScrap = JsonConvert.DeserializeObject<ApiMasterBaseResponse>(responseEndpoint.Content.ToString());
                            errorResponse = string.Join(" ", responseScrap.Errors);
                        }
                        catch
                        {
                            // A null response body leaves this value null, and the interpolation
                            // below prints nothing for it.
                            errorResponse = responseEndpoint?.Content?.ToString();
                        }

                        _logger.LogError($"Proceso de extracción de información de venta de vehículos seminuevos ejecutado sin éxito. {errorResponse}");
                        break;
                    default:
                        // With no HTTP status, ErrorMessage usually holds the connection or
                        // timeout description.
                        _logger.LogError($"Proceso de extracción de información de venta de vehículos seminuevos ejecutado sin éxito. {string.Join(" ", responseEndpoint?.ErrorMessage)}");
                        break;
                }
            }
            catch (Exception ex)
            {
                // Logged without rethrowing, so a following extraction started by the caller still
                // runs.
                _logger.LogError($"Ocurrió un error inesperado al ejecutar la tarea programada para extraer información de venta de vehículos seminuevos. {ex.Message}");
            }
        }

        /// <summary>
        /// Este método tiene por objetivo ejecutar la extracción de la información de
        /// venta de servicios con ZalleTia.
        /// </summary>
        public async Task ExtraerInformacionVentaServicios()
        {
            // Service-sales extraction follows the same sequence of configuration check, token,
            // POST and status-based logging.
            try
            {
                _logger.LogInformation($"Inicia el proceso de extracción de información de venta de servicios.");

                string urlBase = _configuration["Servicios:ApiMaster:UrlBase"];

                if (string.IsNullOrEmpty(urlBase))
                {
                    throw new Exception($"No se tiene configurada la URL base de la API ServiceAPIMasterZalleTia.");
                }

                // This key sits beside the others under Servicios:ApiMaster.
                string endpoint = _configuration["Servicios:ApiMaster:ExtraerInformacionVentaServicios"];

                if (string.IsNullOrEmpty(endpoint))
                {
                    throw new Exception($"No se tiene configurado en el archivo 'appsettings.json' el endpoint del método de la API ServiceAPIMasterZalleTia para extraer información de venta de servicios.");
                }

                // A 400 from the token endpoint reaches the outer catch with the OAuth error code
                // in its message.
                string token = await GetToken();

                // Setting MaxTimeout here leaves the other RestClientOptions defaults in place.
                var options = new RestClientOptions(urlBase)
                {
                    MaxTimeout = 18000000,
                };

                using RestClient client = new RestClient(options);
                RestRequest request = new RestRequest(endpoint, Method.Post);
                request.AddHeader("Authorization", $"Bearer {token}");
                // The request is sent once and is not retried on failure.
                RestResponse responseEndpoint = await client.ExecuteAsync(request);

                switch (responseEndpoint.StatusCode)
                {
                    case HttpStatusCode.OK:
                        _logger.LogInformation($"Proceso de extracción de información de venta de servicios ejecutado con éxito.");
                        break;
                    case HttpStatusCode.Conflict:
                    // Both the 409 and the 500 status lead to the parse attempt below.
                    case HttpStatusCode.InternalServerError:

                        string errorResponse = "";

                        try
                        {
                            ApiMasterBaseResponse responseScrap = JsonConvert.DeserializeObject<ApiMasterBaseResponse>(responseEndpoint.Content.ToString());
                            // The error entries are joined in the order the list holds them.
                            errorResponse = string.Join(" ", responseScrap.Errors);
                        }
                        catch
                        {
                            errorResponse = responseEndpoint?.Content?.ToString();
                        }

                        _logger.LogError($"Proceso de extracción de información de venta de servicios ejecutado sin éxito. {errorResponse}");
                        break;
                    default:
                        // The fixed prefix comes first, followed by the transport error text when
                        // there is one.
                        _logger.LogError($"Proceso de extracción de información de venta de servicios ejecutado sin éxito. {string.Join(" ", responseEndpoint?.ErrorMessage)}");
                        break;
                }
            }
            catch (Exception ex)
            {
                // Only the message text is logged, which keeps the entry to one line.
                _logger.LogError($"Ocurrió un error inesperado al ejecutar la tarea programada para extraer información de venta de servicios. {ex.Message}");
            }
        }

        /// <summary>
        /// Este método tiene por objetivo ejecutar la extracción de la información de
        /// agendamiento de citas de servicios con ZalleTia.
        /// </summary>
        public async Task ExtraerInformacionAgendamientoCitasServicio()
        {
            // Service-appointment extraction uses the shared flow with its own endpoint key.
            try
            {
                _logger.LogInformation($"Inicia el proceso de extracción de información de agendamiento de citas de servicios.");

                string urlBase = _configuration["Servicios:ApiMaster:UrlBase"];

                if (string.IsNullOrEmpty(urlBase))
                {
                    throw new Exception($"No se tiene configurada la URL base de la API ServiceAPIMasterZalleTia.");
                }

                // The endpoint is looked up fresh on each run, so a configuration change takes
                // effect on the next call.
                string endpoint = _configuration["Servicios:ApiMaster:ExtraerInformacionAgendamientoCitasServicio"];

                if (string.IsNullOrEmpty(endpoint))
                {
                    throw new Exception($"No se tiene configurado en el archivo 'appsettings.json' el endpoint del método de la API ServiceAPIMasterZalleTia para extraer información de agendamiento de citas de servicios.");
                }

                // No token is carried over from earlier runs, so each run starts with a fresh
                // token request.
                string token = await GetToken();

                // Up to five hours, the same limit as in the other methods.
                var options = new RestClientOptions(urlBase)
                {
                    MaxTimeout = 18000000,
                };

                using RestClient client = new RestClient(options);
                RestRequest request = new RestRequest(endpoint, Method.Post);
                request.AddHeader("Authorization", $"Bearer {token}");
                // The status code of this response decides which log entry is written.
                RestResponse responseEndpoint = await client.ExecuteAsync(request);

                switch (responseEndpoint.StatusCode)
                {
                    case HttpStatusCode.OK:
                        _logger.LogInformation($"Proceso de extracción de información de agendamiento de citas de servicios ejecutado con éxito.");
                        break;
                    case HttpStatusCode.Conflict:
                    // Both the 409 and the 500 status are handled by the parse sequence below.
                    case HttpStatusCode.InternalServerError:

                        string errorResponse = "";

                        try
                        {
                            ApiMasterBaseResponse responseScrap = JsonConvert.DeserializeObject<ApiMasterBaseResponse>(responseEndpoint.Content.ToString());
                            errorResponse = string.Join(" ", responseScrap.Errors);
                        }
                        catch
                        {
                            // The fallback keeps the raw body so that the log still shows what the
                            // server returned.
                            errorResponse = responseEndpoint?.Content?.ToString();
                        }

                        _logger.LogError($"Proceso de extracción de información de agendamiento de citas de servicios ejecutado sin éxito. {errorResponse}");
                        break;
                    default:
                        // Also covers redirects and other statuses the API does not describe with
                        // an error list.
                        _logger.LogError($"Proceso de extracción de información de agendamiento de citas de servicios ejecutado sin éxito. {string.Join(" ", responseEndpoint?.ErrorMessage)}");
                        break;
                }
            }
            catch (Exception ex)
            {
                // The final method to log through this shared catch pattern.
                _logger.LogError($"Ocurrió un error inesperado al ejecutar la tarea programada para extraer información de agendamiento de citas de servicios. {ex.Message}");
            }
        }

        /// <summary>
        /// Este método tiene por objetivo ejecutar la extracción de la información de
        /// clientes actualizados con ZalleTia.
        /// </summary>
        public async Task ExtraerInformacionClientesActualizados()
        {
            // Updated-customer extraction is the last method with the shared flow.
            try
            {
                _logger.LogInformation($"Inicia el proceso de extracción de información de clientes actualizados.");

                string urlBase = _configuration["Servicios:ApiMaster:UrlBase"];

                if (string.IsNullOrEmpty(urlBase))
                {
                    throw new Exception($"No se tiene configurada la URL base de la API ServiceAPIMasterZalleTia.");
                }

                // A missing value for this key is reported with the configuration-file message
                // below.
                string endpoint = _configuration["Servicios:ApiMaster:ExtraerInformacionClientesActualizados"];

                if (string.IsNullOrEmpty(endpoint))
                {
                    throw new Exception($"No se tiene configurado en el archivo 'appsettings.json' el endpoint del método de la API ServiceAPIMasterZalleTia para extraer información de clientes actualizados.");
                }

                // The token is requested only after both settings are present.
                string token = await GetToken();

                // The five-hour limit used across all eight extraction methods.
                var options = new RestClientOptions(urlBase)
                {
                    MaxTimeout = 18000000,
                };

                using RestClient client = new RestClient(options);
                RestRequest request = new RestRequest(endpoint, Method.Post);
                request.AddHeader("Authorization", $"Bearer {token}");
                // A transport failure returns a response with status 0 instead of throwing, so it
                // is handled by the default branch.
                RestResponse responseEndpoint = await client.ExecuteAsync(request);

                switch (responseEndpoint.StatusCode)
                {
                    case HttpStatusCode.OK:
                        _logger.LogInformation($"Proceso de extracción de información de clientes actualizados ejecutado con éxito.");
                        break;
                    case HttpStatusCode.Conflict:
                    // The 409 and 500 statuses share the error-list handling that follows.
                    case HttpStatusCode.InternalServerError:

                        string errorResponse = "";

                        try
                        {
                            ApiMasterBaseResponse responseScrap = JsonConvert.DeserializeObject<ApiMasterBaseResponse>(responseEndpoint.Content.ToString());
                            // A body with several errors produces one log line with the errors
                            // separated by spaces.
                            errorResponse = string.Join(" ", responseScrap.Errors);
                        }
                        catch
                        {
                            // Used whenever parsing the error model fails, for any reason.
                            errorResponse = responseEndpoint?.Content?.ToString();
                        }

                        _logger.LogError($"Proceso de extracción de información de clientes actualizados ejecutado sin éxito. {errorResponse}");
                        break;
                    default:
                        _logger.LogError($"Proceso de extracción de información de clientes actualizados ejecutado sin éxito. {string.Join(" ", responseEndpoint?.ErrorMessage)}");
                        // The log line carries the RestSharp error message or, when there is none,
                        // only the fixed text.
                        break;
                }
            }
            catch (Exception ex)
            {
                // The exception is not rethrown, so the method always returns a completed task to
                // its caller.
                _logger.LogError($"Ocurrió un error inesperado al ejecutar la tarea programada para extraer información de clientes actualizados. {ex.Message}");
            }
        }
    }
}
