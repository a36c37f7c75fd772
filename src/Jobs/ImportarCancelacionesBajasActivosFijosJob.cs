/*
 * Quartz job that awaits ImportarCancelacionesBajasActivosFijos on the fixed-asset service;
 * without DisallowConcurrentExecution, a trigger that fires during a run starts another run.
 */
using Quartz;
using System.Threading.Tasks;
using WorkerServiceZalleTia.Interfaces;

namespace WorkerServiceZalleTia.Jobs
{
    public class ImportarCancelacionesBajasActivosFijosJob : IJob
    {
        /// <summary>
        /// The same IActivosFijosService type is used by the export and baja import jobs.
        /// </summary>
        private readonly IActivosFijosService _activosFijosService;

        public ImportarCancelacionesBajasActivosFijosJob(IActivosFijosService activosFijosService)
        {
            _activosFijosService = activosFijosService;
        }

        public async Task Execute(IJobExecutionContext context)
        {
            await _activosFijosService.ImportarCancelacionesBajasActivosFijos();
        }
    }

}
