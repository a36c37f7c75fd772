/*
 * Quartz job that awaits the distributor-report service's EnviarReporteDistribuidoresMelvirix on
 * each trigger.
 */
using Quartz;
using System.Threading.Tasks;
using WorkerServiceZalleTia.Interfaces;

namespace WorkerServiceZalleTia.Jobs
{
    /// <summary>
    /// DisallowConcurrentExecution makes Quartz hold back a new run of this job key until the
    /// current one finishes, so report sends do not overlap.
    /// </summary>
    [DisallowConcurrentExecution]
    public class EnviarReporteDistribuidoresMelvirixJob : IJob
    {
        private readonly IReporteDistribuidoresMarcaService _reporteDistribuidoresMarcaService;

        public EnviarReporteDistribuidoresMelvirixJob(IReporteDistribuidoresMarcaService reporteDistribuidoresMarcaService)
        {
            _reporteDistribuidoresMarcaService = reporteDistribuidoresMarcaService;
        }

        public async Task Execute(IJobExecutionContext context)
        {
            await _reporteDistribuidoresMarcaService.EnviarReporteDistribuidoresMelvirix();
        }
    }
}
