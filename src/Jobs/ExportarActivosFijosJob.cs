/*
 * Quartz job that awaits IActivosFijosService.ExportarActivosFijos on each trigger; the same
 * service type also backs the baja and cancelación import jobs.
 */
using Quartz;
using System.Threading.Tasks;
using WorkerServiceZalleTia.Interfaces;

namespace WorkerServiceZalleTia.Jobs
{
    /// <summary>
    /// Overlapping triggers wait instead of running the export twice at once.
    /// </summary>
    [DisallowConcurrentExecution]
    public class ExportarActivosFijosJob : IJob
    {
        private readonly IActivosFijosService _activosFijosService;

        public ExportarActivosFijosJob(IActivosFijosService activosFijosService)
        {
            _activosFijosService = activosFijosService;
        }

        public async Task Execute(IJobExecutionContext context)
        {
            await _activosFijosService.ExportarActivosFijos();
        }
    }
}
