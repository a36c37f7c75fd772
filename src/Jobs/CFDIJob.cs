/*
 * Quartz job that awaits ICFDIService.ProcesaUuids on each run, so the run completes only when
 * that processing task completes.
 */
using Quartz;
using System.Threading.Tasks;
using WorkerServiceZalleTia.Interfaces;

namespace WorkerServiceZalleTia.Jobs
{
    public  class CFDIJob : IJob
    {
        private readonly ICFDIService _CFDIService;

        public CFDIJob(ICFDIService cfdiService)
        {
            _CFDIService = cfdiService;
        }

        public async Task Execute(IJobExecutionContext context)
        {
            await _CFDIService.ProcesaUuids();
        }
    }
}
