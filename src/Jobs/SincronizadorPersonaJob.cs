/*
 * Quartz job that logs a start message, awaits IPersonaImportadorService.SincronizarPersonas and
 * then logs a finish message; the attribute stops two runs of this job key from overlapping.
 */
using Microsoft.Extensions.Logging;
using Quartz;
using System.Threading.Tasks;
using WorkerServiceZalleTia.Interfaces;

namespace WorkerServiceZalleTia.Jobs
{
    [DisallowConcurrentExecution]
    public class SincronizadorPersonaJob : IJob
    {
        private readonly ILogger<SincronizadorPersonaJob> _logger;
        private readonly IPersonaImportadorService _importadorService;

        public SincronizadorPersonaJob(ILogger<SincronizadorPersonaJob> logger, IPersonaImportadorService importadorService)
        {
            _logger = logger;
            _importadorService = importadorService;
        }
        public async Task Execute(IJobExecutionContext context)
        {
            _logger.LogInformation("Inicia sincronización de personas.");
            // The sync result is discarded. If the call throws, the finish message is never
            // logged, so a start line with no finish line points to a failure or to a run still in
            // progress.
            _ = await _importadorService.SincronizarPersonas();
            _logger.LogInformation("Finaliza sincronización de personas.");
        }
    }
}
