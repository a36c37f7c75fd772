/*
 * Quartz job that awaits the extractor service's ExtraerInformacionVentaRefacciones on each
 * trigger.
 */
using Quartz;
using System.Threading.Tasks;
using WorkerServiceZalleTia.Interfaces;

namespace WorkerServiceZalleTia.Jobs
{
    /// <summary>
    /// Quartz holds back overlapping runs of this job key; the service call receives no data from
    /// the job context.
    /// </summary>
    [DisallowConcurrentExecution]
    public class ExtraerInformacionVentaRefaccionesJob : IJob
    {
        private readonly IExtractorGeneralService _extractorGeneralService;

        public ExtraerInformacionVentaRefaccionesJob(IExtractorGeneralService extractorGeneralService)
        {
            _extractorGeneralService = extractorGeneralService;
        }

        public async Task Execute(IJobExecutionContext context)
        {
            await _extractorGeneralService.ExtraerInformacionVentaRefacciones();
        }
    }
}
