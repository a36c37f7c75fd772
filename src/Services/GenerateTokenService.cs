/*
 * Fetches client-credentials access tokens for the two services the sync talks to, with one method
 * per service, each posting to a token path relative to the given base URL. Both return only the
 * access_token string on a 200 response. Otherwise they throw an Exception carrying RestSharp's
 * ErrorMessage, so callers must handle that failure.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using RestSharp;
using WorkerServiceZalleTia.Interfaces;
using WorkerServiceZalleTia.Models.ApiMasterZalleTia;

namespace WorkerServiceZalleTia.Services
{
    public class GenerateTokenService : IGenerateTokenService
    {
        private readonly ILogger<GenerateTokenService> _logger;
        public GenerateTokenService(ILogger<GenerateTokenService> logger)
        {
            _logger = logger;
        }

		public async Task<string> GetTokenServiceApiMaster(string url, string grant_type, string scope, string client_id,
			string client_secret)
		{
			// The form body is concatenated from the four values in this order and sent as the raw
			// request body.
			using var client = new RestClient(url);
			var request = new RestRequest("connect/token", Method.Post)
				.AddHeader("content-type", "application/x-www-form-urlencoded")
				.AddParameter("application/x-www-form-urlencoded",
				"grant_type=" + grant_type + "&scope=" + scope + "&client_id=" + client_id + "&client_secret=" + client_secret,
				ParameterType.RequestBody);
			var response = await client.ExecuteAsync(request);
			if (response.IsSuccessful && response.StatusCode == HttpStatusCode.OK)
			{
				ServiceAPIMasterZalleTiaTokenResponse tokenResponse =
					JsonConvert.DeserializeObject<ServiceAPIMasterZalleTiaTokenResponse>(response.Content);
				return tokenResponse.access_token;
			}

			throw new Exception("No se pudo obtener el token de ServiceAPIMasterZalleTia. " + response?.ErrorMessage);
		}

		public async Task<string> GetTokenZalleTiaSuite(string url, string grant_type, string scope, string client_id,
			string client_secret)
		{
			using var client = new RestClient(url);
			var request = new RestRequest("identity/connect/token");
			request.Method = Method.Post;

			request.AddHeader("Accept", "application/json");
			request.AddHeader("Content-Type", "application/x-www-form-urlencoded");
			// On a POST, these parameters go into the form-encoded body rather than the query
			// string.
			request.AddParameter("client_id", client_id);
			request.AddParameter("client_secret", client_secret);
			request.AddParameter("grant_type", grant_type);
			request.AddParameter("scope", scope);

			// Runs synchronously, so the request finishes before the returned Task exists.
			var response = client.Execute(request);
			if (response.IsSuccessful && response.StatusCode == HttpStatusCode.OK)
			{
				var dataAuthorization = JsonConvert.DeserializeObject<Dictionary<string, object>>(response.Content);
				// A reply without an access_token key throws KeyNotFoundException to the caller.
				return dataAuthorization["access_token"].ToString();
			}

			throw new Exception("No se pudo obtener el token de ZalleTiaSuite. " + response?.ErrorMessage);
		}
	}
}
