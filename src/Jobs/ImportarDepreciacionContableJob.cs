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
        /// The import runs synchronously. The returned task is already complete.
        /// </summary>
        public Task Execute(IJobExecutionContext context)
        {
            _activosFijosService.ImportarDepreciacionContable();
            return Task.CompletedTask;
        }
    }
}
