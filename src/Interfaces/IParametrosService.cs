using System.Collections.Generic;
using System.Threading.Tasks;
using WorkerServiceZalleTia.Configuration;

namespace WorkerServiceZalleTia.Interfaces
{
    /// <summary>
    /// Reads per-dealer configuration from the master API.
    /// </summary>
    public interface IParametrosService
    {
        /// <summary>
        /// Obtiene los archivos que se van a generar a partir de la configuracion del cliente almacenada en la Base de datos del API: MasterZalleTiaMex
        /// </summary>
        /// <param name="configManager">Configuracion de integración de ZalleTia Contenida en el appsettings.json</param>
        /// <param name="IdDealer">Dealer de la Base de datos por cliente</param>
        /// <returns></returns>
        Task<List<string>> GetConfigClients(ConfigManager configManager, string IdDealer);
    }
}
