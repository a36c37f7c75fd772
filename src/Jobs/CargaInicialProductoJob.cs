using Quartz;
using System.Threading.Tasks;
using WorkerServiceZalleTia.Interfaces;

namespace WorkerServiceZalleTia.Jobs
{
    /// <summary>
    /// Loads the whole product catalogue from the master API into the e-commerce API.
    /// </summary>
    public class CargaInicialProductoJob : IJob
    {
        private readonly IProductoService _productoService;

        public CargaInicialProductoJob(IProductoService productoService)
        {
            _productoService = productoService;
        }

        public async Task Execute(IJobExecutionContext context)
        {
            await _productoService.IniciarCargaInicial();
        }
    }
}
