/*
 * Runs a three-step unit-of-measure sync between two HTTP APIs. Sincronizar fetches pending
 * records from the master API, posts them to the e-commerce API, and sends the per-record results
 * that API returns back to the master API for confirmation. Each helper builds its own RestClient,
 * catches its own exceptions and reports failure by value (null, an empty list or false), so
 * failures reach Sincronizar as results and the steps must run in this order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using RestSharp;
using WorkerServiceZalleTia.Interfaces;
using WorkerServiceZalleTia.Models.ApiEcommerce;
using WorkerServiceZalleTia.Models.ApiMasterZalleTia;

namespace WorkerServiceZalleTia.Services
{
    public class UnidadMedidaSincronizacionService: IUnidadMedidaSincronizacionService
    {
        private readonly IConfiguration _configuration;
        /// <summary>
        /// Typed with ProductoSincronizacionService, so these entries are logged under that
        /// category name.
        /// </summary>
        private readonly ILogger<ProductoSincronizacionService> _logger;

        public UnidadMedidaSincronizacionService(IConfiguration configuration,
            ILogger<ProductoSincronizacionService> logger)
        {
            _configuration = configuration;
            _logger = logger;
        }
        /// <summary>
        /// Returns true when there is nothing to sync; otherwise it returns the confirmation
        /// result. A failed fetch or a failed e-commerce call returns false, and nothing is sent
        /// for confirmation.
        /// </summary>
        public async Task<bool> Sincronizar()
        {
            var success = true;
            var data = await GetSincronizacionData();
            if (data == null)
            {
                return false;
            }
            if (data.Any())
            {
                var sincronizacionResultado = await Sincronizacion(data);
                // The e-commerce results, not the fetched records, are what get confirmed. For
                // example, if 3 records are sent and 2 results come back, only those 2 go to
                // ConfirmarSincronizacion.
                success = sincronizacionResultado.Any() && await ConfirmarSincronizacion(sincronizacionResultado);
                // Logs the result list as JSON, which shows [] when the e-commerce step produced
                // nothing.
                _logger.LogInformation("Sincronizacion de unidades de medida finalizado: {0}", JsonConvert.SerializeObject(sincronizacionResultado));
            }
            return success;
        }

        /// <summary>
        /// Any failure returns null, and Sincronizar reports it as failure. Failures include an
        /// HTTP error, Success being false and unreadable JSON.
        /// </summary>
        private async Task<List<UnidadMedidaSincronizacionData>> GetSincronizacionData()
        {
            try
            {
                using var maestroAPIClient = new RestClient(_configuration["Servicios:ApiMaster:UrlBase"]);
                var request = new RestRequest(_configuration["Servicios:ApiMaster:GetSincronizacionUnidadMedida"], Method.Get);
                // The configured IdDealer is sent as a header both here and on confirmation.
                request.AddHeader("IdDealer", _configuration["Servicios:ApiMaster:IdDealer"]);
                var response = await maestroAPIClient.ExecuteAsync(request);
                if (response.IsSuccessful)
                {
                    // The response is an envelope: Success gates it and Data holds the payload,
                    // which is turned back into text and parsed a second time as the list. A null
                    // Data throws on ToString and lands in the catch, which gives null.
                    var baseResponse = JsonConvert.DeserializeObject<ApiMasterBaseResponse>(response.Content.ToString());
                    if (baseResponse.Success)
                    {
                        return JsonConvert.DeserializeObject<List<UnidadMedidaSincronizacionData>>(baseResponse.Data.ToString());
                    }
                }
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "UnidadMedidaSincronizacionService.GetSincronizacionData");
            }
            return null;
        }

        /// <summary>
        /// Posts the fetched records to the e-commerce API and returns the per-record results it
        /// reports. The parameter is object, so whatever is passed becomes the JSON body unchanged.
        /// The list starts empty, so every failure path returns an empty list rather than null, and
        /// Sincronizar's Any() check depends on that.
        /// </summary>
        private async Task<List<ConfirmaSincronizacionResponse>> Sincronizacion(object unidadesMedida)
        {
            var data = new List<ConfirmaSincronizacionResponse>();

            try
            {
                using var ecommClient = new RestClient(_configuration["Servicios:ECommerceAPI:UrlBase"]);
                var request = new RestRequest(_configuration["Servicios:ECommerceAPI:SincronizaUnidadesMedida"], Method.Post);
                request.AddHeader("Content-Type", "application/json");
                request.AddJsonBody(unidadesMedida, "application/json");
                var response = await ecommClient.ExecutePostAsync(request);
                if (response.IsSuccessful)
                {
                    var result = JsonConvert.DeserializeObject<ECommerceApiBaseResponse>(response.Content.ToString());
                    // Finalizado must be true and Object must be non-null; a successful HTTP
                    // status on its own leaves the list empty.
                    if (result.Finalizado && result.Object != null)
                    {
                        data = JsonConvert.DeserializeObject<List<ConfirmaSincronizacionResponse>>(result.Object.ToString());
                    }
                }
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "UnidadMedidaSincronizacionService.Sincronizacion");
            }

            return data;
        }

        /// <summary>
        /// Posts the e-commerce results to the master API and returns the envelope's Success flag.
        /// A non-2xx status returns false, and so does any exception, including an empty body that
        /// deserializes to null.
        /// </summary>
        private async Task<bool> ConfirmarSincronizacion(object productos)
        {

            try
            {
                using var maestroAPIClient = new RestClient(_configuration["Servicios:ApiMaster:UrlBase"]);
                var request = new RestRequest(_configuration["Servicios:ApiMaster:ConfirmaSincronizacionUnidadMedida"], Method.Post);
                request.AddHeader("Content-Type", "application/json");
                request.AddHeader("IdDealer", _configuration["Servicios:ApiMaster:IdDealer"]);
                request.AddJsonBody(productos, "application/json");
                var response = await maestroAPIClient.ExecutePostAsync(request);
                if (response.IsSuccessful)
                {
                    var baseResponse = JsonConvert.DeserializeObject<ApiMasterBaseResponse>(response.Content.ToString());

                    return baseResponse.Success;
                }
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "UnidadMedidaSincronizacionService.ConfirmarSincronizacion");
            }

            return false;
        }
    }
}
