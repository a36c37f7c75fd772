/*
 * Quartz job that runs three synchronizations in a fixed chain: característica first, then unidad
 * de medida, then producto. Each step starts only when the previous step's Sincronizar returns
 * true. A false result or an exception at any step skips every later step for that run, and the
 * producto result is discarded.
 */
using Quartz;
using System.Threading.Tasks;
using WorkerServiceZalleTia.Interfaces;

namespace WorkerServiceZalleTia.Jobs
{
    public class SincronizaProductoJob : IJob
    {
        private readonly IProductoSincronizacionService _productoSincronizacionService;
        private readonly ICaracteristicaSincronizacionService _caracteristicaSincronizacionService;
        private readonly IUnidadMedidaSincronizacionService _unidadMedidaSincronizacionService;

        public SincronizaProductoJob(IProductoSincronizacionService productoSincronizacionService, ICaracteristicaSincronizacionService caracteristicaSincronizacionService, IUnidadMedidaSincronizacionService unidadMedidaSincronizacionService)
        {
            _productoSincronizacionService = productoSincronizacionService;
            _caracteristicaSincronizacionService = caracteristicaSincronizacionService;
            _unidadMedidaSincronizacionService = unidadMedidaSincronizacionService;
        }

        public async Task Execute(IJobExecutionContext context)
        {
            // Order matters here: products sync last, and only after both other syncs report
            // success. For example, if característica returns true but unidad de medida returns
            // false, producto is not attempted.
            if (await _caracteristicaSincronizacionService.Sincronizar())
                if (await _unidadMedidaSincronizacionService.Sincronizar())
                    await _productoSincronizacionService.Sincronizar();
        }
    }
}
