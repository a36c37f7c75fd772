/*
 * Performs an initial product load by paging through the master API's product catalogue and
 * posting each page to the e-commerce API. IniciarCargaInicial fetches page 1 to learn the total
 * record count and derives the page count from it and the configured page size. It then fetches
 * and forwards the remaining pages one at a time. Both helpers catch and log their exceptions, so
 * a failed page is skipped and the loop moves on.
 */
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using RestSharp;
using System;
using System.Threading.Tasks;
using WorkerServiceZalleTia.Interfaces;
using WorkerServiceZalleTia.Models.ApiMasterZalleTia;

namespace WorkerServiceZalleTia.Services
{
    public class ProductoService : IProductoService
    {
        private readonly ILogger<ProductoService> _logger;
        private readonly IConfiguration _configuration;
        public ProductoService(ILogger<ProductoService> logger, IConfiguration configuration)
        {
            _logger = logger;
            _configuration = configuration;
        }

        /// <summary>
        /// Pages are numbered from 1 and processed in order. Nothing is sent when the first page
        /// fails or reports no records.
        /// </summary>
        public async Task IniciarCargaInicial()
        {
            int paginaInicial = 1;
            // The page size is read from configuration as text and converted to an int.
            int tamanioPagina = Convert.ToInt32(_configuration["Servicios:ApiMaster:tamanioPaginaProducto"]);
            ProductoCargaInicialResponse cargaInicial = await GetCargarInicialProducto(paginaInicial, tamanioPagina);
            if (cargaInicial != null && cargaInicial.Registros > 0)
            {
                _logger.LogInformation(string.Format("Bloque de productos [{0} --> {1}]", paginaInicial, cargaInicial.Response.Productos.Count));
                await SendCargaInicialProductoToECommerce(cargaInicial.Response);

                // Decimal division keeps the remainder, so the ceiling counts a partial last page.
                // For example, 250 records at 100 per page gives 2.5, which rounds up to 3, so
                // pages 2 and 3 are fetched after the first.
                decimal totalPaginas = (Convert.ToDecimal(cargaInicial.Registros) / tamanioPagina);
                int paginas = Convert.ToInt32(Math.Ceiling(totalPaginas));
                // When all records fit on the first page, no further requests are made.
                if (paginas > paginaInicial)
                {
                    paginaInicial++;
                    for (int pagina = paginaInicial; pagina <= paginas; pagina++)
                    {
                        ProductoCargaInicialResponse cargaPagina = await GetCargarInicialProducto(pagina, tamanioPagina);
                        // A page that failed to load is skipped without a retry, so its products
                        // are missing from the load while later pages continue.
                        if (cargaPagina != null)
                        {
                            _logger.LogInformation(string.Format("Bloque de productos [{0} --> {1}]", pagina, cargaPagina.Response.Productos.Count));
                            await SendCargaInicialProductoToECommerce(cargaPagina.Response);
                        }
                    }
                }
            }
        }

        #region "ApiMaster"
        /// <summary>
        /// Unwraps the master's envelope by parsing the body as ApiMasterBaseResponse. When Success
        /// is true, its Data is turned back into a string and parsed as
        /// ProductoCargaInicialResponse. Null means an unsuccessful status, Success set to false,
        /// or an exception.
        /// </summary>
        private async Task<ProductoCargaInicialResponse> GetCargarInicialProducto(int pagina, int tamanio)
        {
            try
            {
                using var client = new RestClient(_configuration["Servicios:ApiMaster:UrlBase"]);
                var request = new RestRequest(_configuration["Servicios:ApiMaster:GetCargaInicialProducto"], Method.Get);
                request.AddHeader("IdDealer", _configuration["Servicios:ApiMaster:IdDealer"]);
                // The page number and page size travel as query parameters.
                request.AddQueryParameter("pagina", pagina);
                request.AddQueryParameter("tamanio", tamanio);
                var response = await client.ExecuteAsync(request);

                if (response.IsSuccessful)
                {
                    var resultado = JsonConvert.DeserializeObject<ApiMasterBaseResponse>(response.Content.ToString());
                    if (resultado.Success)
                    {
                        return JsonConvert.DeserializeObject<ProductoCargaInicialResponse>(resultado.Data.ToString());
                    }
                }
                return null;
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "ProductoService.GetCargaInicialProducto");
                return null;
            }
        }
        #endregion

        #region "ECommerceAPI"
        /// <summary>
        /// Only successful responses are logged, with their body. An unsuccessful status is not
        /// logged, and no result is returned to the caller.
        /// </summary>
        private async Task SendCargaInicialProductoToECommerce(object productos)
        {
            try
            {
                using var client = new RestClient(_configuration["Servicios:ECommerceAPI:UrlBase"]);
                var request = new RestRequest(_configuration["Servicios:ECommerceAPI:CargaInicialProductoUrl"], Method.Post);
                request.Method = Method.Post;
                request.AddHeader("Content-Type", "application/json");
                request.AddJsonBody(productos, "application/json");
                var response = await client.ExecuteAsync(request);

                if (response.IsSuccessful)
                {
                    _logger.LogInformation(response.Content.ToString());
                }
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "ProductoService.SendCargaInicialProductoToECommerce");
            }
        }
        #endregion
    }
}
