/*
 * Quartz job that asks the processor API for each configured dealer's pending transaction ids and
 * then runs each id in turn. Execute calls "Pendientes" with the client Key in an IdDealer header
 * and parses the JSON string list. It then hands every id to EjecutarApi, which calls
 * "Ejecutar/{id}" on its own HttpClient. Every HTTP call blocks on its result, so a run is
 * strictly sequential: dealer by dealer, then transaction by transaction.
 */
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using Quartz;
using RestSharp;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using WorkerServiceZalleTia.Configuration;

using System.Threading;


 
namespace WorkerServiceZalleTia.Jobs.ProcesadorSolicitudes
{
    /// <summary>
    /// Quartz will not start a second run while one is executing, so a long blocking run delays the
    /// next trigger instead of overlapping it.
    /// </summary>
    [DisallowConcurrentExecution]
    public class ProcesadorSolicitudesJob : IJob
    {
        
        private readonly IConfiguration _configuration;
        private readonly ILogger<ProcesadorSolicitudesJob> _logger;
        public ProcesadorSolicitudesJob(IConfiguration configuration,
                                        ILogger<ProcesadorSolicitudesJob> logger)
        {
            _configuration = configuration;
            _logger = logger;
        }

        /// <summary>
        /// Works synchronously despite returning Task: each call blocks on .Result, and any
        /// exception is thrown straight to Quartz.
        /// </summary>
        public Task Execute(IJobExecutionContext context)
        {
            _logger.LogInformation($"ProcesadorSolicitudesJob. Iniciando Job");

            //Obteniendo la lista de clientes
            List<ClientsSettings> clientes = _configuration.GetSection("ProcesadorSolicitudes:Clientes").Get<List<ClientsSettings>>();

            string urlbase = _configuration["Servicios:ApiMaster:UrlBase"];
            string procesador = _configuration["ProcesadorSolicitudes:ApiProcesadorSolicitudes"];
            // Plain concatenation with no separator: base "A/" plus "B" gives "A/B", so any slash
            // must already be in one of the two values.
            string urlapi = urlbase + procesador;
            string resource = "Pendientes";
            _logger.LogInformation($"ProcesadorSolicitudesJob. Api configurado:{urlapi}/{resource}");

            HttpClientHandler httpClientHandler = new HttpClientHandler();
            httpClientHandler.ServerCertificateCustomValidationCallback = (HttpRequestMessage sender, System.Security.Cryptography.X509Certificates.X509Certificate2 cert, System.Security.Cryptography.X509Certificates.X509Chain chain, System.Net.Security.SslPolicyErrors sslPolicyErrors) =>
            {
                return sslPolicyErrors == System.Net.Security.SslPolicyErrors.None;
            };
            // One HttpClient is shared by every dealer's "Pendientes" call and is disposed when
            // the run ends.
            using HttpClient httpClientPendientes = new HttpClient(httpClientHandler);
            httpClientPendientes.BaseAddress = new Uri(urlapi);


            //Iteramos cada cliente;e invocamos el API: Pendientes
            foreach (ClientsSettings cliente in clientes)
            {

                _logger.LogInformation($"ProcesadorSolicitudesJob. Cliente :{cliente.Key}");
                // With disposeHttpClient false, the shared client stays alive for later dealers;
                // the using declaration disposes it when Execute ends.
                var clientObj = new RestClient(httpClientPendientes, disposeHttpClient: false);
                var request = new RestRequest(resource, Method.Get);
                request.AddHeader("IdDealer", cliente.Key);

                // Blocks the worker thread. By default RestSharp reports HTTP and transport
                // failures through IsSuccessful and ErrorMessage instead of throwing.
                var response = clientObj.ExecuteAsync(request).Result;
                if (response.IsSuccessful)
                {
                    if (response.Content != null)
                    {
                        // The body must be a JSON array of strings: ["T1","T2"] gives two ids, run
                        // in that order. A non-array body, such as an object, makes this call
                        // throw and ends the run.
                        List<string> pendientes = JsonConvert.DeserializeObject<List<string>>(response.Content.ToString());

                        _logger.LogInformation($"ProcesadorSolicitudesJob. Existen :{pendientes.Count} pendientes por procesar");

                        foreach (var item in pendientes)
                        {
                            _logger.LogInformation($"ProcesadorSolicitudesJob. Iniciando la ejecucion de la transaccion: {item}");


                            // Passes urlapi, so Ejecutar shares the Pendientes base; each
                            // transaction finishes before the next one starts.
                            this.EjecutarApi(urlapi, item, cliente.Key);


                            _logger.LogInformation($"ProcesadorSolicitudesJob. Finalizando la ejecucion de la transaccion: {item}");

                        }
                    }
                    else
                    {
                        _logger.LogInformation($"ProcesadorSolicitudesJob. No se pudieron obtener los pendientes: {urlapi + "/" + resource}");
                    }

                    
                }
                else
                {
                    // The failure is logged at Information level and the loop moves on to the next
                    // client.
                    _logger.LogInformation($"ProcesadorSolicitudesJob. Error en la invocacion del API:Pendientes. Error: {response.ErrorMessage}");
                }
            }
            _logger.LogInformation($"ProcesadorSolicitudesJob. Finalizando Job");

            return Task.CompletedTask;
        }


        /// <summary>
        /// Creates its own handler and HttpClient, disposed on return, so the long timeout below
        /// applies only to this call.
        /// </summary>
        public void EjecutarApi(string urlBase, string transaccionId, string dealer)
        {
            
            #region Instanciar Cliente
            HttpClientHandler httpClientHandler = new HttpClientHandler();
            httpClientHandler.ServerCertificateCustomValidationCallback = (HttpRequestMessage sender, System.Security.Cryptography.X509Certificates.X509Certificate2 cert, System.Security.Cryptography.X509Certificates.X509Chain chain, System.Net.Security.SslPolicyErrors sslPolicyErrors) =>
            {
                return sslPolicyErrors == System.Net.Security.SslPolicyErrors.None;
            };
            using HttpClient httpClient = new HttpClient(httpClientHandler);
            httpClient.BaseAddress = new Uri(urlBase);
            // 18000000 ms is 18000 s, which is five hours per transaction call.
            httpClient.Timeout = TimeSpan.FromMilliseconds(18000000);
            #endregion

            #region Invocar API
            string resource = "Ejecutar";
            var clientObj = new RestClient(httpClient, disposeHttpClient: false);
            // The transaction id becomes a path segment: "T1" gives "Ejecutar/T1".
            var request = new RestRequest(resource + "/" + transaccionId, Method.Get);
            request.AddHeader("IdDealer", dealer);
            var response = clientObj.ExecuteAsync(request).Result;
            if (response.IsSuccessful)
            {
                _logger.LogInformation($"ProcesadorSolicitudesJob. Resultado Ejecutar: [{response.Content}]");
            }
            else
            {
                // The failure is not rethrown, so the caller logs completion and moves to the next
                // id.
                _logger.LogInformation($"ProcesadorSolicitudesJob. Error en la invocacion del API:Ejecutar. Error: {response.ErrorMessage}");
            }
            #endregion
        }
    }
}
