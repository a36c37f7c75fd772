/*
 * Quartz job that, on each run, awaits the pre-pedido cancelación service's
 * EnviarDocumentosZalleTiaSuite call.
 */
using Quartz;
using System.Threading.Tasks;
using WorkerServiceZalleTia.Interfaces;

namespace WorkerServiceZalleTia.Jobs
{
    /// <summary>
    /// The class has no access modifier, so it is internal to this assembly.
    /// </summary>
    class CancelacionPrePedidosJob : IJob
    {
        private readonly ICancelacionPrePedidoService _cancelacionPrePedidoService;

        public CancelacionPrePedidosJob(ICancelacionPrePedidoService cancelacionPrePedidoService)
        {
            _cancelacionPrePedidoService = cancelacionPrePedidoService;
        }

        public async Task Execute(IJobExecutionContext context)
        {
            await  _cancelacionPrePedidoService.EnviarDocumentosZalleTiaSuite();
        }
    }
}
