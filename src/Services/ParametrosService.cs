/*
 * Asks the central parameters API for one dealer's list of client configuration strings and
 * returns it, or returns null after logging any failure.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using RestSharp;
using WorkerServiceZalleTia.Configuration;
using WorkerServiceZalleTia.Interfaces;
using WorkerServiceZalleTia.Models.ApiMasterZalleTia;

namespace WorkerServiceZalleTia.Services
{
    public class ParametrosService : IParametrosService
    {
        private readonly ILogger<ParametrosService> _logger;
        public ParametrosService(ILogger<ParametrosService> logger)
        {
            _logger = logger;
        }

		public async Task<List<string>> GetConfigClients(ConfigManager configManager,string IdDealer)
		{
			try
			{
				HttpClientHandler handler = new HttpClientHandler();

				using HttpClient client = new HttpClient(handler);
				client.BaseAddress = new Uri(configManager.KeysSettings.ServiceApiUrl);

				// disposeHttpClient is false, so RestClient leaves the HttpClient undisposed when it
				// is itself disposed.
				var restClient = new RestClient(client, disposeHttpClient: false);

				// The path is UrlParameter followed by GetParametros, resolved against the
				// HttpClient's BaseAddress of ServiceApiUrl.
				var request = new RestRequest(configManager.KeysSettings.UrlParameter + "GetParametros", Method.Get);
				_logger.LogInformation("Obteniendo configuracion clientes en API: {client}. Dealer: {dealer}",
					configManager.KeysSettings.ServiceApiUrl + configManager.KeysSettings.UrlParameter + "GetParametros", IdDealer);
				request.AddHeader("IdDealer", IdDealer);

				var response = await restClient.ExecuteAsync(request);
				var ApiResponse = JsonConvert.DeserializeObject<ApiMasterBaseResponse>(response.Content.ToString());
				// The response is first parsed as a wrapper; on Success, the ToString text of its
				// Data is parsed again as a string list.
				if (ApiResponse.Success)
				{
					return JsonConvert.DeserializeObject<List<string>>(ApiResponse.Data.ToString());
				}
				else
					throw new Exception(String.Join(",", ApiResponse.Errors.ToList()));

			}
			catch (Exception ex)
			{
				// Every failure ends here, including Errors joined by commas (errors a and b give
				// "a,b"), so callers must check for null.
				_logger.LogError(ex, ex.Message);
				return null;
			}
		}


	}

}
