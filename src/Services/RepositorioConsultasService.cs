/*
 * Fetches a client's query list from the suite repository with a suite bearer token, then runs
 * each query through the master API's query processor and posts each resulting page to the
 * Veltavia URL. ObtenerConsultas hands the queries to ProcesarConsulta in parallel.
 * ProcesarConsulta loops over pages, calling EjecutarConsulta and then EnviarVeltavia, and a
 * failure at either step ends that query's loop. Each worker writes error, countRows and paginado
 * onto its own ConsultasLayoutsModel, so the response returned to the caller reports each query's
 * outcome. Errors and every Veltavia send are recorded through InsertarBitacora as one log line.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using BitacoraHelper.Models;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using RestSharp;
using WorkerServiceZalleTia.Configuration;
using WorkerServiceZalleTia.Interfaces;
using WorkerServiceZalleTia.Models.ApiMasterZalleTia;
using WorkerServiceZalleTia.Models.Layouts;

namespace WorkerServiceZalleTia.Services
{
    /// <summary>
    /// Gets the layout queries of a client from the suite's query repository, runs each one page by
    /// page on the master API's query processor and sends every page to Veltavia.
    /// </summary>
    public class RepositorioConsultasService : IRepositorioConsultasService
    {
        private readonly ILogger<RepositorioConsultasService> _logger;
        private readonly IGenerateTokenService _generateTokenService;

        public RepositorioConsultasService(ILogger<RepositorioConsultasService> logger, IGenerateTokenService generateTokenService)
        {
            _logger = logger;
            _generateTokenService = generateTokenService;
        }

        /// <summary>
        /// A token failure throws to the caller. A query that fails sets its error and writes a log
        /// entry, and the other queries go on.
        /// </summary>
        public async Task<RepositorioConsultasResponse> ObtenerConsultas(ConfigManager configManager, string claveCliente, string IdDealer, string veltaviaApikey, string veltaviaApiSecret, List<string> lstLayouts)
        {
            var suite = configManager.ZalletiaSuiteSettings;
            // A new token is requested on each call with these literal values. It authorises only
            // the repository request, since the processor and Veltavia calls below send no
            // Authorization header.
            string token = await _generateTokenService.GetTokenZalleTiaSuite(suite.ZalletiaSuiteUrl, "client_credentials", "zalletia_api", suite.clienteId, suite.clienteSecret);

            using var client = new RestClient(suite.ZalletiaSuiteUrl);
            var request = new RestRequest(suite.ApiRepoConsultas, Method.Post);
            request.AddHeader("Authorization", "Bearer " + token);
            // The anonymous object's member names become the JSON keys claveCliente, IdDealer,
            // veltaviaApikey, veltaviaApiSecret and layouts, so renaming a parameter changes what
            // the repository receives; the tests read IdDealer and layouts from this body.
            string requestJson = JsonConvert.SerializeObject(new { claveCliente, IdDealer, veltaviaApikey, veltaviaApiSecret, layouts = lstLayouts });
            // The already serialised string is sent so that the same text can be written to the
            // log entry below.
            request.AddJsonBody(requestJson, "application/json");
            _logger.LogInformation("Obteniendo consultas del repositorio para el cliente --> " + IdDealer);
            var response = await client.ExecuteAsync(request);

            // Content is null when no answer arrived, and Newtonsoft returns null for an empty
            // string. The fallback then carries the transport's error message, and its success
            // stays false, so it takes the error branch.
            var repositorio = JsonConvert.DeserializeObject<RepositorioConsultasResponse>(response.Content ?? string.Empty)
                ?? new RepositorioConsultasResponse { message = response.ErrorMessage };
            // A response with success true but no data list is treated the same as a refusal.
            if (!repositorio.success || repositorio.data == null)
            {
                InsertarBitacora(TipoProceso.VeltaviaWorkService, "", repositorio.message, requestJson, "", response.Content, "",
                    "No se obtuvieron las consultas del repositorio", suite.ZalletiaSuiteUrl + suite.ApiRepoConsultas, FormatoRequest.Json, FormatoRequest.Json,
                    Situacion.Error, ((int)response.StatusCode).ToString(), IdDealer);
                // The repository's own response is returned, so the caller sees its message
                // together with success false or null data.
                return repositorio;
            }

            // At most HilosParalelos queries run at once.
            await Parallel.ForEachAsync(repositorio.data,
                new ParallelOptions { MaxDegreeOfParallelism = configManager.KeysSettings.HilosParalelos },
                async (consulta, cancellationToken) => await ProcesarConsulta(configManager, IdDealer, consulta));

            // Parallel.ForEachAsync has completed here, and each query in data carries the error,
            // countRows and paginado that its worker left on it.
            return repositorio;
        }

        /// <summary>
        /// Runs the query page by page; with paginado, the first page's countRows gives the number
        /// of pages. Each page is sent to Veltavia before the next one is asked for.
        /// </summary>
        private async Task ProcesarConsulta(ConfigManager configManager, string IdDealer, ConsultasLayoutsModel consulta)
        {
            // MACC and MACP both map to MACC_MACP, PEDNUE and PEDIDO to PEDNUE_PEDIDO.
            Type tipoLayout = typeof(VeltaviaLayout).Assembly.GetTypes()
                .FirstOrDefault(t => t.Namespace == typeof(VeltaviaLayout).Namespace && t.Name.Split('_').Contains(consulta.clave));
            // The lookup keeps the first type in VeltaviaLayout's namespace whose name, split on
            // underscores, has clave as one part. MACC_MACP splits into MACC and MACP, so either
            // key finds it. A key with no such type is recorded as an error and never reaches the
            // processor.
            if (tipoLayout == null)
            {
                ErrorConsulta(consulta, IdDealer, "No existe el layout " + consulta.clave);
                return;
            }

            // The first rule listing this key supplies ReglaInicial and ReglaFinal. With no
            // ReglasSettings, or no rule listing the key, regla is null and both go out as null.
            ReglasSettings regla = configManager.ReglasSettings?.FirstOrDefault(r => r.Layouts != null && r.Layouts.Contains(consulta.clave));
            // Starting at 1 makes the loop fetch page 1; the real number of pages is only known
            // after that page answers.
            int paginas = 1;
            for (int pagina = 1; pagina <= paginas; pagina++)
            {
                ConsultasLayoutsModel resultado = await EjecutarConsulta(configManager, IdDealer, consulta, regla, pagina);
                // EjecutarConsulta has already recorded the error, so the remaining pages are
                // dropped.
                if (resultado == null)
                {
                    return;
                }
                // Only page 1 sets the page count. Without paginado the count stays 1 and the
                // query sends a single page.
                if (pagina == 1 && resultado.paginado)
                {
                    // Decimal division keeps the fraction for the ceiling. For example, countRows
                    // 150 with TamanioPagina 100 gives 1.5, rounded up to 2, so pages 1 and 2 are
                    // fetched. countRows 0 gives 0 pages, which still lets the page already
                    // fetched be sent.
                    paginas = Convert.ToInt32(Math.Ceiling(Convert.ToDecimal(resultado.countRows) / configManager.KeysSettings.TamanioPagina));
                }

                // resultQuery holds the rows as JSON text. They are read into a List of the layout
                // type found above, built at run time because that type is only known then, so
                // each row takes the type's shape and fields the query omits keep their defaults.
                // A null resultQuery becomes an empty list, and that empty page is still posted.
                var filas = (IEnumerable)JsonConvert.DeserializeObject(resultado.resultQuery ?? "[]", typeof(List<>).MakeGenericType(tipoLayout));
                // name carries the requested key, not the type's name, so a MACC query is posted
                // as MACC even though its rows use MACC_MACP. date is the local current day.
                var layout = new VeltaviaLayout { name = consulta.clave, date = DateTime.Today.ToString("yyyy-MM-dd") };
                layout.data.AddRange(filas.Cast<object>());
                // A failed send ends this query, so later pages are neither fetched nor sent.
                if (!await EnviarVeltavia(configManager, IdDealer, consulta, layout))
                {
                    return;
                }
            }
        }

        /// <summary>
        /// Returns the processor's model for one page, or null after recording the error when the
        /// call fails, Success is false or the model carries an error.
        /// </summary>
        private async Task<ConsultasLayoutsModel> EjecutarConsulta(ConfigManager configManager, string IdDealer, ConsultasLayoutsModel consulta, ReglasSettings regla, int pagina)
        {
            try
            {
                using var client = new RestClient(configManager.KeysSettings.ServiceApiUrl);
                var request = new RestRequest(configManager.KeysSettings.UrlProcesadorConsultas, Method.Post);
                request.AddHeader("IdDealer", IdDealer);
                // Pages are numbered from 1 and the size is TamanioPagina, so page 2 with size 100
                // goes out as ?pagina=2&tamanio=100.
                request.AddQueryParameter("pagina", pagina);
                request.AddQueryParameter("tamanio", configManager.KeysSettings.TamanioPagina);
                // Member access gives the JSON keys clave, consulta, ReglaInicial and ReglaFinal.
                // The null-conditional reads let a query without a rule send nulls instead of
                // throwing.
                request.AddJsonBody(JsonConvert.SerializeObject(new { consulta.clave, consulta.consulta, regla?.ReglaInicial, regla?.ReglaFinal }), "application/json");
                var response = await client.ExecuteAsync(request);

                var apiResponse = JsonConvert.DeserializeObject<ApiMasterBaseResponse>(response.Content ?? string.Empty);
                // An empty body or Success false lands here. The recorded message is the API's
                // Errors joined by commas when a body was read, or the transport's error message
                // otherwise.
                if (apiResponse == null || !apiResponse.Success)
                {
                    ErrorConsulta(consulta, IdDealer, apiResponse != null ? string.Join(",", apiResponse.Errors) : response.ErrorMessage);
                    return null;
                }

                // Data is turned back into JSON text and read as the query model.
                var resultado = JsonConvert.DeserializeObject<ConsultasLayoutsModel>(apiResponse.Data.ToString());
                // countRows and paginado are copied onto the caller's query before the error
                // check, so a query whose result reports an error still shows the row count it
                // returned.
                consulta.countRows = resultado.countRows;
                consulta.paginado = resultado.paginado;
                if (!string.IsNullOrEmpty(resultado.error))
                {
                    ErrorConsulta(consulta, IdDealer, resultado.error);
                    return null;
                }
                return resultado;
            }
            catch (Exception ex)
            {
                ErrorConsulta(consulta, IdDealer, ex.Message);
                return null;
            }
        }

        /// <summary>
        /// Posts one page of the layout to Veltavia and records the outcome in the log.
        /// </summary>
        private async Task<bool> EnviarVeltavia(ConfigManager configManager, string IdDealer, ConsultasLayoutsModel consulta, VeltaviaLayout layout)
        {
            using var client = new RestClient(configManager.KeysSettings.UrlVeltavia);
            // An empty resource posts to UrlVeltavia itself.
            var request = new RestRequest("", Method.Post);
            request.AddHeader("IdDealer", IdDealer);
            string json = JsonConvert.SerializeObject(layout);
            request.AddJsonBody(json, "application/json");
            var response = await client.ExecuteAsync(request);

            // Only a failed send writes consulta.error; after a success the field keeps whatever
            // it held.
            if (!response.IsSuccessful)
            {
                consulta.error = "Error al enviar el layout " + consulta.clave + " a Veltavia. " + response.ErrorMessage;
            }
            // The entry is written for success and failure alike. The Veltavia payload and its
            // answer go in the client request and client response slots, leaving the plain request
            // and response empty.
            InsertarBitacora(TipoProceso.VeltaviaWorkService, "", consulta.error, "", json, "", response.Content,
                "Envio del layout " + consulta.clave + " a Veltavia (" + layout.data.Count + " registros)", configManager.KeysSettings.UrlVeltavia,
                FormatoRequest.Json, FormatoRequest.Json, response.IsSuccessful ? Situacion.Exito : Situacion.Error,
                ((int)response.StatusCode).ToString(), IdDealer);
            // ProcesarConsulta uses this result to decide whether to fetch the next page.
            return response.IsSuccessful;
        }

        /// <summary>
        /// Records the failure on the query itself, where the caller reads it from the returned
        /// response, and logs it with the key in the result text.
        /// </summary>
        private void ErrorConsulta(ConsultasLayoutsModel consulta, string IdDealer, string error)
        {
            consulta.error = error;
            InsertarBitacora(TipoProceso.VeltaviaWorkService, "", error, "", "", "", "",
                "Error en la consulta del layout " + consulta.clave, "", FormatoRequest.Text, FormatoRequest.Text,
                Situacion.Error, "", IdDealer);
        }

        /// <summary>
        /// Writes the entry as one log line, so it lands in the daily file log.
        /// </summary>
        public void InsertarBitacora(TipoProceso tipoProceso, string codigoError, string MensajeError, string requestJson, string requestCliente, string respnse, string responseCliente, string Resultado, string URLRequest, FormatoRequest FormatoRequestResponse, FormatoRequest FormatoRequestResponseCliente, Situacion situacion, string codigoStatus, string IdConfiguracionCliente)
        {
            // Template placeholders are bound to the arguments by position, not by name, so the
            // fourteen arguments must stay in the template's order. Only Situacion.Error is logged
            // at Error level; Exito goes out as Information.
            _logger.Log(situacion == Situacion.Error ? LogLevel.Error : LogLevel.Information,
                "Bitacora {TipoProceso} [{Situacion}] Cliente: {IdConfiguracionCliente}. Resultado: {Resultado}. Codigo error: {CodigoError}. Mensaje error: {MensajeError}. " +
                "URL: {URLRequest}. Status: {CodigoStatus}. Request ({FormatoRequest}): {RequestJson}. Request cliente ({FormatoRequestCliente}): {RequestCliente}. " +
                "Response: {Response}. Response cliente: {ResponseCliente}",
                tipoProceso, situacion, IdConfiguracionCliente, Resultado, codigoError, MensajeError,
                URLRequest, codigoStatus, FormatoRequestResponse, requestJson, FormatoRequestResponseCliente, requestCliente,
                respnse, responseCliente);
        }
    }
}
