/*
 * Quartz job that awaits ExtraerInformacionInventarioVehiculosSeminuevos on the injected extractor
 * service; the run finishes when that task finishes and faults if it throws.
 */
using Quartz;
using System.Threading.Tasks;
using WorkerServiceZalleTia.Interfaces;

namespace WorkerServiceZalleTia.Jobs
{
    /// <summary>
    /// Runs of this job key do not overlap.
    /// </summary>
    [DisallowConcurrentExecution]
    public class ExtraerInformacionInventarioVehiculosSeminuevosJob : IJob
    {
        private readonly IExtractorGeneralService _extractorGeneralService;

        public ExtraerInformacionInventarioVehiculosSeminuevosJob(IExtractorGeneralService extractorGeneralService)
        {
            _extractorGeneralService = extractorGeneralService;
        }

        public async Task Execute(IJobExecutionContext context)
        {
            await _extractorGeneralService.ExtraerInformacionInventarioVehiculosSeminuevos();
        }
    }
}
