using BitacoraHelper.Models;
using System.Collections.Generic;
using System.Threading.Tasks;
using WorkerServiceZalleTia.Configuration;
using WorkerServiceZalleTia.Models.ApiMasterZalleTia;

namespace WorkerServiceZalleTia.Interfaces
{
    /// <summary>
    /// Fetches queries from the repository and writes log entries.
    /// </summary>
    public interface IRepositorioConsultasService
    {
        /// <summary>
        /// Obtiene la informacion de las consultas definidas en el Repositorio de Consultas ZalleTia
        /// </summary>
        /// <param name="configManager">Configuracion de integración de ZalleTia Contenida en el appsettings.json</param>
        /// <param name="claveCliente">Dealer de la Base de datos por cliente</param>
        /// <param name="IdDealer">Dealer de la Base de datos por cliente</param>
        /// <param name="veltaviaApikey">Codigo unico por cliente</param> *Este atributo esta obsoleto y se conserva por compatibilidad con el API
        /// <param name="veltaviaApiSecret">Codigo unico por cliente</param> *Este atributo esta obsoleto y se conserva por compatibilidad con el API
        /// <param name="lstLayouts">>Variable de dominio ZalleTia: Layouts que se van a generar en esta ejecucion</param>
        /// <returns></returns>
        Task<RepositorioConsultasResponse> ObtenerConsultas(ConfigManager configManager, string claveCliente, string IdDealer, string veltaviaApikey, string veltaviaApiSecret, List<string> lstLayouts);
        /// <summary>
        /// Runs synchronously and records a request, its client-side form, both responses and the
        /// outcome.
        /// </summary>
        void InsertarBitacora(TipoProceso tipoProceso, string codigoError, string MensajeError, string requestJson, string requestCliente, string respnse, string responseCliente, string Resultado, string URLRequest, FormatoRequest FormatoRequestResponse, FormatoRequest FormatoRequestResponseCliente, Situacion situacion, string codigoStatus, string IdConfiguracionCliente);
    }
}
