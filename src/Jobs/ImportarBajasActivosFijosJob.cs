/*
 * Quartz job that awaits IActivosFijosService.ImportarBajasActivosFijos; it has no
 * DisallowConcurrentExecution, so overlapping triggers can start parallel imports.
 */
using Quartz;
using System.Threading.Tasks;
using WorkerServiceZalleTia.Interfaces;

namespace WorkerServiceZalleTia.Jobs
{
    public class ImportarBajasActivosFijosJob : IJob
    {
        private readonly IActivosFijosService _activosFijosService;

        public ImportarBajasActivosFijosJob(IActivosFijosService activosFijosService)
        {
            _activosFijosService = activosFijosService;
        }

        /// <summary>
        /// The context is not read.
        /// </summary>
        public async Task Execute(IJobExecutionContext context)
        {
            await _activosFijosService.ImportarBajasActivosFijos();
        }
    }
}
