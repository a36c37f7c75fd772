/*
 * Pulls pending product changes from the master API, pushes them to the e-commerce API, and sends
 * the e-commerce API's per-product results back to the master as confirmation. Sincronizar runs
 * the three private calls in that order and passes each call's list to the next. Each private call
 * builds its own RestClient from configuration and catches its own exceptions, which it logs. It
 * then returns an empty list or false, so failures reach Sincronizar only as empty results. Both
 * master calls send the configured IdDealer header.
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
    public class ProductoSincronizacionService : IProductoSincronizacionService
    {
        private readonly IConfiguration _configuration;
        private readonly ILogger<ProductoSincronizacionService> _logger;

        public ProductoSincronizacionService(IConfiguration configuration, ILogger<ProductoSincronizacionService> logger)
        {
            _configuration = configuration;
            _logger = logger;
        }

        /// <summary>
        /// An empty list means either that nothing is pending or that the fetch failed, and both
        /// cases skip the push and the confirmation. If the push fails, Sincronizacion yields an
        /// empty list, and nothing is sent as the confirmation.
        /// </summary>
        public async Task Sincronizar()
        {
            List<ProductoSincronizacionData> productos = await GetSincronizacionData();
            if (productos.Any())
            {
                // The list is passed on typed as object, and AddJsonBody serializes the
                // deserialized records, so only the properties the model class carries are sent to
                // the e-commerce API.
                List<ConfirmaSincronizacionResponse> sincronizacionResultado = await Sincronizacion(productos);
                if (sincronizacionResultado.Any())
                {
                    await ConfirmarSincronizacion(sincronizacionResultado);
                }
                // This runs whenever products were fetched, even when the push yielded nothing,
                // and in that case it logs an empty JSON array.
                _logger.LogInformation("Sincronizacion de productos finalizado: {0}", JsonConvert.SerializeObject(sincronizacionResultado));

            }
        }
        private async Task<List<ProductoSincronizacionData>> GetSincronizacionData()
        {
            try
            {
                using RestClient client = new RestClient(_configuration["Servicios:ApiMaster:UrlBase"]);
                RestRequest request = new RestRequest(_configuration["Servicios:ApiMaster:GetSincronizacionProducto"], Method.Get);
                // The dealer id comes from configuration, so one instance serves a single dealer,
                // and ConfirmarSincronizacion sends the same header.
                request.AddHeader("IdDealer", _configuration["Servicios:ApiMaster:IdDealer"]);

                RestResponse response = await client.ExecuteAsync(request);

                if (response.IsSuccessful)
                {
                    // The reply is read in two steps: first the envelope, then its Data is turned
                    // back into text with ToString and parsed again as the product list. A null
                    // body or null Data makes ToString throw, and the catch turns that into the
                    // empty list.
                    ApiMasterBaseResponse wsRespuesta = JsonConvert.DeserializeObject<ApiMasterBaseResponse>(response.Content.ToString());

                    // When Success is false, control falls through to the empty list, the same
                    // result as having no pending products.
                    if (wsRespuesta.Success)
                    {
                        return JsonConvert.DeserializeObject<List<ProductoSincronizacionData>>(wsRespuesta.Data.ToString());
                    }
                }
            }
            catch (Exception ex)
            {
                // The exception object is passed to the logger, so its stack trace is kept.
                _logger.LogError(ex, nameof(ProductoSincronizacionService) + "." + nameof(GetSincronizacionData));
            }

            return new List<ProductoSincronizacionData>();
        }

        private async Task<List<ConfirmaSincronizacionResponse>> Sincronizacion(object productos)
        {
            // Starting empty is what makes a non-2xx reply, an unfinished result and an exception
            // all return an empty list.
            var data = new List<ConfirmaSincronizacionResponse>();

            try
            {

                using RestClient client = new RestClient(_configuration["Servicios:ECommerceAPI:UrlBase"]);
                RestRequest request = new RestRequest(_configuration["Servicios:ECommerceAPI:SincronizaProductos"], Method.Post);
                request.AddHeader("Content-Type", "application/json");
                request.AddJsonBody(productos, "application/json");

                RestResponse response = await client.ExecutePostAsync(request);

                if (response.IsSuccessful)
                {


                    ECommerceApiBaseResponse wsRespuesta = JsonConvert.DeserializeObject<ECommerceApiBaseResponse>(response.Content.ToString());

                    // Both conditions are needed: a finished reply with a null Object, or an
                    // unfinished reply that carries data, leaves the list empty.
                    if (wsRespuesta.Finalizado && wsRespuesta.Object != null)
                    {
                        data = JsonConvert.DeserializeObject<List<ConfirmaSincronizacionResponse>>(wsRespuesta.Object.ToString());
                    }
                }
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, nameof(ProductoSincronizacionService) + "." + nameof(Sincronizacion));
            }

            return data;
        }

        /// <summary>
        /// Returns the master's Success flag for the confirmation, and false on a non-2xx reply or
        /// an exception.
        /// </summary>
        private async Task<bool> ConfirmarSincronizacion(object productos)
        {
            try
            {
                using RestClient client = new RestClient(_configuration["Servicios:ApiMaster:UrlBase"]);
                RestRequest request = new RestRequest(_configuration["Servicios:ApiMaster:ConfimarSincronizacion"], Method.Post);
                request.AddHeader("Content-Type", "application/json");
                request.AddHeader("IdDealer", _configuration["Servicios:ApiMaster:IdDealer"]);
                // The body is the e-commerce API's result list as deserialized into
                // ConfirmaSincronizacionResponse, serialized again.
                request.AddJsonBody(productos, "application/json");

                RestResponse response = await client.ExecutePostAsync(request);

                if (response.IsSuccessful)
                {
                    ApiMasterBaseResponse wsRespuesta = JsonConvert.DeserializeObject<ApiMasterBaseResponse>(response.Content.ToString());
                    return wsRespuesta.Success;
                }
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, nameof(ProductoSincronizacionService) + "." + nameof(ConfirmarSincronizacion));
            }

            return false;
        }
    }
}
