/*
 * Moves pending characteristics from the master API to the e-commerce API, then reports the
 * e-commerce results back to the master API. Sincronizar fetches the list with
 * GetSincronizacionData, posts it in one request through Sincronizacion, and passes the per-item
 * results returned by e-commerce to ConfirmarSincronizacion. Each HTTP step creates its own
 * RestClient from keys under the Servicios configuration section. Each step also catches and logs
 * its own exceptions, so a failure comes back as null, an empty list or false rather than an
 * exception. Both master API calls send the same configured IdDealer header.
 */
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using RestSharp;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using WorkerServiceZalleTia.Interfaces;
using WorkerServiceZalleTia.Models.ApiEcommerce;
using WorkerServiceZalleTia.Models.ApiMasterZalleTia;

namespace WorkerServiceZalleTia.Services
{
    public class CaracteristicaSincronizacionService : ICaracteristicaSincronizacionService
    {
        private readonly IConfiguration _configuration;
        /// <summary>
        /// Log entries from this service are written under the ProductoSincronizacionService logger
        /// category, because that is the type argument injected here.
        /// </summary>
        private readonly ILogger<ProductoSincronizacionService> _logger;

        public CaracteristicaSincronizacionService(
            IConfiguration configuration,
            ILogger<ProductoSincronizacionService> logger)
        {
            _configuration = configuration;
            _logger = logger;
        }

        /// <summary>
        /// Returns true when nothing is pending, because success starts true and the confirmation
        /// step is skipped. A failed fetch or a failed e-commerce call returns false.
        /// </summary>
        public async Task<bool> Sincronizar()
        {
            var success = true;

            var caracteristicas = await GetSincronizacionData();

            // A failed fetch yields null and is reported as failure.
            if (caracteristicas == null)
            {
                return false;
            }

            if (caracteristicas.Any())
            {
                // The whole fetched list goes out in a single POST, and it is the e-commerce
                // reply, not the fetched list, that gets confirmed.
                var sincronizacionResultado = await Sincronizacion(caracteristicas);

                // A failed e-commerce call returns an empty list; nothing is confirmed to the
                // master API and the step fails.
                success = sincronizacionResultado.Any() && await ConfirmarSincronizacion(sincronizacionResultado);

                // Logging only happens when something was pending, so an idle run returns true
                // without writing this entry.
                _logger.LogInformation("Sincronizacion de caracteristicas finalizado: {0}", JsonConvert.SerializeObject(sincronizacionResultado));
            }

            return success;
        }

        /// <summary>
        /// Any non-success HTTP status, a Success flag of false, or an exception returns null, so
        /// callers can tell "fetch failed" from "nothing pending".
        /// </summary>
        private async Task<List<CaracteristicaSincronizacionData>> GetSincronizacionData()
        {
            try
            {
                // The using declaration disposes the client when the try block ends, including
                // when a later step throws.
                using var client = new RestSharp.RestClient(_configuration["Servicios:ApiMaster:UrlBase"]);

                var request = new RestSharp.RestRequest(_configuration["Servicios:ApiMaster:GetSincronizacionCaracteristica"], Method.Get);

                request.AddHeader("IdDealer", _configuration["Servicios:ApiMaster:IdDealer"]);

                var response = await client.ExecuteAsync(request);

                if (response.IsSuccessful)
                {
                    // The master API wraps its payload in an envelope, so Data is turned back into
                    // JSON text and deserialized a second time into the typed list; a Success of
                    // false falls through to return null.
                    var baseResponse = JsonConvert.DeserializeObject<ApiMasterBaseResponse>(response.Content.ToString());

                    if (baseResponse.Success)
                    {
                        // An empty JSON array gives an empty list, which Sincronizar treats as
                        // nothing pending and therefore success.
                        return JsonConvert.DeserializeObject<List<CaracteristicaSincronizacionData>>(baseResponse.Data.ToString());
                    }
                }
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, nameof(CaracteristicaSincronizacionService) + "." + nameof(GetSincronizacionData));
            }

            return null;
        }

        private async Task<List<ConfirmaSincronizacionResponse>> Sincronizacion(object caracteristicas)
        {
            // Starting with an empty list means a non-success status, an exception or an unusable
            // envelope all return an empty list, which the caller reads as failure.
            var data = new List<ConfirmaSincronizacionResponse>();

            try
            {
                using var client = new RestSharp.RestClient(_configuration["Servicios:ECommerceAPI:UrlBase"]);

                var request = new RestSharp.RestRequest(_configuration["Servicios:ECommerceAPI:SincronizaCaracteristica"], Method.Post);

                request.AddHeader("Content-Type", "application/json");

                request.AddJsonBody(caracteristicas);

                var response = await client.ExecutePostAsync(request);

                if (response.IsSuccessful)
                {
                    var baseResponse = JsonConvert.DeserializeObject<ECommerceApiBaseResponse>(response.Content.ToString());

                    // Both Finalizado and a non-null Object are required; if either is missing,
                    // the empty list is kept.
                    if (baseResponse.Finalizado && baseResponse.Object != null)
                    {
                        data = JsonConvert.DeserializeObject<List<ConfirmaSincronizacionResponse>>(baseResponse.Object.ToString());
                    }
                }
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, nameof(CaracteristicaSincronizacionService) + "." + nameof(Sincronizacion));
            }

            return data;
        }

        /// <summary>
        /// The result is the Success flag of the master envelope, and a non-success HTTP status or
        /// an exception yields false.
        /// </summary>
        private async Task<bool> ConfirmarSincronizacion(object productos)
        {
            try
            {
                using var client = new RestSharp.RestClient(_configuration["Servicios:ApiMaster:UrlBase"]);

                var request = new RestSharp.RestRequest(_configuration["Servicios:ApiMaster:ConfirmaSincronizacionCaracteristica"], Method.Post);

                request.AddHeader("Content-Type", "application/json");
                // This is the same configured IdDealer that was used for the fetch, so the
                // confirmation goes to the dealer whose items were fetched.
                request.AddHeader("IdDealer", _configuration["Servicios:ApiMaster:IdDealer"]);

                request.AddJsonBody(productos);

                var response = await client.ExecutePostAsync(request);

                if (response.IsSuccessful)
                {
                    var baseResponse = JsonConvert.DeserializeObject<ApiMasterBaseResponse>(response.Content.ToString());

                    return baseResponse.Success;
                }
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, nameof(CaracteristicaSincronizacionService) + "." + nameof(ConfirmarSincronizacion));
            }

            return false;
        }
    }
}
