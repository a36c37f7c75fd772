/*
 * Quartz job whose every run awaits IAutoDocumentService.EnviarRecibosZalleTiaSuite; it has no
 * DisallowConcurrentExecution attribute, so overlapping triggers can run it concurrently.
 */
using Quartz;
using System.Threading.Tasks;
using WorkerServiceZalleTia.Interfaces;

namespace WorkerServiceZalleTia.Jobs
{
    public class AutoDocumentJob : IJob
    {
        private readonly IAutoDocumentService _autoDocumentService;


        public AutoDocumentJob(IAutoDocumentService autoDocumentService)
        {
            _autoDocumentService = autoDocumentService;
        }

        public async Task Execute(IJobExecutionContext context)
        {
            await _autoDocumentService.EnviarRecibosZalleTiaSuite();
        }
    }
}
