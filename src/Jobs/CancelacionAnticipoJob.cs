/*
 * Quartz job that, on each trigger, awaits the cancelación-anticipo service's
 * EnviarRecibosZalleTiaSuite call.
 */
using Quartz;
using System.Threading.Tasks;
using WorkerServiceZalleTia.Interfaces;

namespace WorkerServiceZalleTia.Jobs
{
    public class CancelacionAnticipoJob : IJob
    {
        private readonly ICancelacionAnticipoService _cancelAnticipoService;

        public CancelacionAnticipoJob(ICancelacionAnticipoService cancelAnticipoService)
        {
            _cancelAnticipoService = cancelAnticipoService;
        }

        /// <summary>
        /// There is no DisallowConcurrentExecution, so a trigger that fires while an earlier run is
        /// still awaiting can start a parallel run.
        /// </summary>
        public async Task Execute(IJobExecutionContext context)
        {
            await _cancelAnticipoService.EnviarRecibosZalleTiaSuite();
        }
    }
}
