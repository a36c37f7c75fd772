/*
 * Internal Quartz job (it has no access modifier) that awaits
 * IRemoveInvoiceService.EnviarDocumentosZalleTiaSuite on each run; nothing prevents concurrent
 * runs.
 */
using Quartz;
using System.Threading.Tasks;
using WorkerServiceZalleTia.Interfaces;

namespace WorkerServiceZalleTia.Jobs
{
    class RemoveInvoiceJob: IJob
    {
        private readonly IRemoveInvoiceService _removeInvoiceService;

        public RemoveInvoiceJob(IRemoveInvoiceService removeInvoiceService)
        {
            _removeInvoiceService = removeInvoiceService;
        }

        /// <summary>
        /// The service call's completion and any exception it throws become the run's outcome.
        /// </summary>
        public async Task Execute(IJobExecutionContext context)
        {
            await _removeInvoiceService.EnviarDocumentosZalleTiaSuite();
        }
    }
}
