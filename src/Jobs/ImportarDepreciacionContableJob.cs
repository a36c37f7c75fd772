using Quartz;
using System.Threading.Tasks;
using WorkerServiceZalleTia.Interfaces;

namespace WorkerServiceZalleTia.Jobs
{
    /// <summary>
    /// Quartz blocks overlapping runs, so two imports never run at once.
    /// </summary>
    [DisallowConcurrentExecution]
    public class ImportarDepreciacionContableJob : IJob
    {
        private readonly IActivosFijosService _activosFijosService;

        public ImportarDepreciacionContableJob(IActivosFijosService activosFijosService)
        {
            _activosFijosService = activosFijosService;
        }

        /// <summary>
        /// The import is awaited, so the returned task completes when it ends.
        /// </summary>
        public async Task Execute(IJobExecutionContext context)
        {
            await _activosFijosService.ImportarDepreciacionContable();
        }
    }
}
