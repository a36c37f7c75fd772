/*
 * Runs a three-step sync for each dealer listed under iDocCarAPI:Clientes. The public method
 * fetches pending files from the central API and hands any it finds to EnviarDoctosZalleTiaSuite.
 * That method posts them to ZalleTiaSuite and passes a non-empty reply to UpdateDMS, which posts
 * it back to the central API. Each step gets its own bearer token through IGenerateTokenService
 * and builds its own RestClient from configuration. Each step catches and logs its own exceptions,
 * so a failure for one dealer or in one step does not stop the remaining dealers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using RestSharp;
using WorkerServiceZalleTia.Configuration;
using WorkerServiceZalleTia.Interfaces;
using WorkerServiceZalleTia.Models.ApiMasterZalleTia.IDocCar;

namespace WorkerServiceZalleTia.Services
{
	/// <summary>
	/// Runs one update pass per configured dealer: fetch pending files from the central API, send
	/// them to ZalleTiaSuite, then report ZalleTiaSuite's answer back to the central API.
	/// </summary>
	public class ExtraerExpedienteService : IExtraerExpedienteService
	{
		private readonly ILogger<ExtraerExpedienteService> _logger;
		private readonly IConfiguration _configuration;
		private readonly IGenerateTokenService _token;
		public ExtraerExpedienteService(ILogger<ExtraerExpedienteService> logger, IConfiguration configuration, IGenerateTokenService token)
		{
			_logger = logger;
			_configuration = configuration;
			_token = token;
		}

		public async Task ExtraerInformacionExpedientesActualizar()
		{
			// Declared outside the loop, so it holds the previous dealer's files until the next
			// successful response replaces it; within an iteration it is only read after being
			// reassigned.
			requestZalletiaS content = new requestZalletiaS();
			try
			{
				var clientesSettings = _configuration.GetSection("iDocCarAPI:Clientes").Get<List<ClientsSettings>>();
				foreach (var cliente in clientesSettings)
				{
					try
					{
						_logger.LogInformation("Proceso Actualizacion de Expedientes (AE) iniciado...");
						_logger.LogInformation("Cliente: " + cliente.ClientId + " (" + cliente.Name + ")");
						/* Obtener Expedientes a Actualizar */
						string url = _configuration["iDocCarAPI:ServiceApiMaster:UrlBase"];
						var endpoint = _configuration["iDocCarAPI:ServiceApiMaster:EndPoints:GetUpdateDMS"];
						var grant_type = _configuration["iDocCarAPI:ServiceApiMaster:grant_type"];
						var scope = _configuration["iDocCarAPI:ServiceApiMaster:scope"];
						var client_id = _configuration["iDocCarAPI:ServiceApiMaster:clientId"];
						var client_secret = _configuration["iDocCarAPI:ServiceApiMaster:clientSecret"];
						// Token is a Task, and reading Token.Result below blocks until the token
						// arrives; a failed token request surfaces there as an AggregateException
						// caught by the dealer's catch.
						var Token = _token.GetTokenServiceApiMaster(url, grant_type, scope, client_id, client_secret);
						using var client = new RestClient(url);
						// The central API identifies the dealer by its Name, not by its ClientId.
						var request = new RestRequest(endpoint, Method.Get)
							.AddHeader("Authorization", "Bearer " + Token.Result)
							.AddHeader("idDistribuidor", cliente.Name);
						var response = await client.ExecuteAsync(request);
						// This requires exactly 200, so another 2xx such as 204 falls to the else
						// branch. There a null ErrorMessage makes string.Join yield an empty
						// string, and the log ends with no detail.
						if (response.IsSuccessful && response.StatusCode == HttpStatusCode.OK)
						{
							content = JsonConvert.DeserializeObject<requestZalletiaS>(response.Content.ToString());
							// Throws if the response has no data array; the dealer's catch logs it
							// and the next dealer still runs.
							if (content.data.Any())
							{
								// EnviarDoctosZalleTiaSuite catches its own failures, so an error
								// while sending this dealer's files is logged there and never
								// reaches the catch below.
								_logger.LogInformation("AE: expedientes pendientes de Business Pro. " +
								response.Content);
								/* Enviar Expedientes a Actualizar - ZALLETIA-*/
								await EnviarDoctosZalleTiaSuite(content, cliente.Name, cliente.ClientId);
							}
							else
							{
								_logger.LogInformation("AE: no se encontraron expedientes pendientes por enviar.");
							}
						}
						else
						{
							_logger.LogInformation("AE: error al ejecutar el EndPoint (" + endpoint + ") " +
								"para recuperar los expedientes de Business Pro. " + string.Join(" ",
								new string[] { response?.ErrorMessage }));
						}
					}
					catch (Exception ex)
					{
						// This is logged as an error, whereas the other catch blocks log at
						// information level.
						_logger.LogError("Ocurrió un error al ejecutar la tarea programada " +
							"Actualizacion de Expedientes: " + ex.Message);
					}
				}
			}
			catch (Exception ex)
			{
				// Only a missing Clientes section gets here, so no dealer is processed.
				_logger.LogInformation("Ocurrió un error al ejecutar la tarea programada " +
					"Actualizacion de Expedientes: " + ex.Message);
			}
		}

		/* ZALLETIA-SUITE */
		private async Task EnviarDoctosZalleTiaSuite(requestZalletiaS content, string dealer, string organizedUnitCode)
		{
			// Starts as an empty object and is replaced only when ZalleTiaSuite answers with a
			// success status.
			ResponseFromZalletiaS GetAndUpdateDMSOnIDocCarResponse = new ResponseFromZalletiaS();
			try
			{
				_logger.LogInformation("AE: Envío de expedientes a ZalleTiaSuite.");
				var url = _configuration["iDocCarAPI:ZalleTiaSuite:UrlBase"];
				var endpoint = _configuration["iDocCarAPI:ZalleTiaSuite:EndPoints:UpdateDMS"];
				var grant_type = _configuration["iDocCarAPI:ZalleTiaSuite:grant_type"];
				var scope = _configuration["iDocCarAPI:ZalleTiaSuite:scope"];
				var client_id = _configuration["iDocCarAPI:ZalleTiaSuite:clientId"];
				var client_secret = _configuration["iDocCarAPI:ZalleTiaSuite:clientSecret"];
				// Uses ZalleTiaSuite's own credentials and token endpoint, separate from the
				// central API's.
				var Token = _token.GetTokenZalleTiaSuite(url, grant_type, scope, client_id,
					client_secret);
				using var client = new RestClient(url);
				var request = new RestRequest(endpoint, Method.Post);
				request.AddHeader("Content-Type", "application/json");
				request.AddHeader("Authorization", "Bearer " + Token.Result);
				// Here the dealer is identified by its ClientId, passed in as organizedUnitCode.
				// For example, a dealer with Name D1 and ClientId C1 sends OrganizedUnitCode C1
				// here but idDistribuidor D1 to the central API.
				request.AddHeader("OrganizedUnitCode", organizedUnitCode);
				request.AddJsonBody(JsonConvert.SerializeObject(content), contentType: "application/json");
				RestResponse response = await client.ExecuteAsync(request);
				// Unlike the central API calls, this accepts any 2xx status.
				if (response.IsSuccessful)
				{
					_logger.LogInformation(
						"AE: respuesta ZalleTiaSuite-iDocCar. " + response.Content);
					GetAndUpdateDMSOnIDocCarResponse = JsonConvert.DeserializeObject<ResponseFromZalletiaS>(response.Content.ToString());
					// Nothing is reported back when ZalleTiaSuite returns no data, so those files stay
					// pending on the central API.
					if (GetAndUpdateDMSOnIDocCarResponse.data != null &&
						GetAndUpdateDMSOnIDocCarResponse.data.Any())
					{
						/* Actualizar en BD Expediente */
						await UpdateDMS(GetAndUpdateDMSOnIDocCarResponse, dealer);
					}
				}
				else
				{
					_logger.LogInformation(
						"AE: error al ejecutar el EndPoint (" + endpoint + ") " +
						"para enviar los expedientes a ZalleTiaSuite. "
						+ string.Join(" ", new string[] { response?.ErrorMessage }));
				}
			}
			catch (Exception ex)
			{
				_logger.LogInformation("Ocurrió un error al ejecutar la tarea " +
					"programada Actualizacion de Expedientes: " + ex.Message);
			}
		}
		/// <summary>
		/// Reports ZalleTiaSuite's answer to the central API for the given dealer; failures are only
		/// logged.
		/// </summary>
		private async Task UpdateDMS(ResponseFromZalletiaS content, string dealer)
		{
			try
			{
				_logger.LogInformation(
					"AE: sincronización de expedientes en Business Pro.");
				// A fresh central API token is requested here instead of reusing the one from the
				// fetch step.
				string url = _configuration["iDocCarAPI:ServiceApiMaster:UrlBase"];
				var endpoint = _configuration["iDocCarAPI:ServiceApiMaster:EndPoints:UpdateDMS"];
				var grant_type = _configuration["iDocCarAPI:ServiceApiMaster:grant_type"];
				var scope = _configuration["iDocCarAPI:ServiceApiMaster:scope"];
				var client_id = _configuration["iDocCarAPI:ServiceApiMaster:clientId"];
				var client_secret = _configuration["iDocCarAPI:ServiceApiMaster:clientSecret"];
				var Token = _token.GetTokenServiceApiMaster(url, grant_type, scope, client_id,
					client_secret);
				using var client = new RestClient(url);
				var request = new RestRequest(endpoint, Method.Post)
					.AddHeader("Authorization", "Bearer " + Token.Result)
					.AddHeader("idDistribuidor", dealer)
					.AddBody(JsonConvert.SerializeObject(content));
				RestResponse response = await client.ExecuteAsync(request);
				// Only a 200 counts as synchronised. The outcome is logged and not returned, so
				// the caller cannot tell whether the report succeeded.
				if (response.IsSuccessful && response.StatusCode == HttpStatusCode.OK)
				{
					_logger.LogInformation(
						"AE: expedientes sincronizados");
				}
				else
				{
					_logger.LogInformation(
						"AE: error al ejecutar el EndPoint (" + endpoint + ") " +
						"para sincronizar los expedientes en Business Pro. " + string.Join(" ",
						new string[] { response?.ErrorMessage }));
				}
			}
			catch (Exception ex)
			{
				_logger.LogInformation("Ocurrió un error al ejecutar la tarea programada " +
					"Actualizacion de Expedientes: " + ex.Message);
			}
		}
	}
}
