using Microsoft.Extensions.Logging;
using Quartz;
using System.Threading.Tasks;
using WorkerServiceZalleTia.Configuration;
using WorkerServiceZalleTia.Interfaces;

namespace WorkerServiceZalleTia.Jobs
{
    /// <summary>
    /// Ejecuta procesamiento de catalogos y consultas del repositorio
    /// cada cierto tiempo
    /// </summary>
    [DisallowConcurrentExecution]
    public class VeltaviaJob : IJob
    {
        private readonly ILogger<VeltaviaJob> _logger;
        private readonly ILogger<EnvioVeltavia> _loggerEnvio;
        private readonly IParametrosService _parametrosService;
        private readonly IRepositorioConsultasService _repositorioConsultasService;
        private readonly ConfigManager _configManager;

        public VeltaviaJob(ILogger<VeltaviaJob> logger, ILogger<EnvioVeltavia> loggerEnvio, IParametrosService parametrosService, IRepositorioConsultasService repositorioConsultasService, ConfigManager configManager)
        {
            _logger = logger;
            _parametrosService = parametrosService;
            _repositorioConsultasService = repositorioConsultasService;
            _configManager = configManager;
            _loggerEnvio = loggerEnvio;
        }
        /// <summary>
        /// A new EnvioVeltavia is built on every run from the injected services, so no state
        /// carries over between runs. Processing is awaited, so the task completes when it ends.
        /// </summary>
        public async Task Execute(IJobExecutionContext context)
        {
            _logger.LogInformation("Iniciando VeltaviaJob");
           
            EnvioVeltavia envio = new EnvioVeltavia(_loggerEnvio, _parametrosService, _repositorioConsultasService);
            await envio.IniciarProcesamiento(_configManager);
        }
    }
}
