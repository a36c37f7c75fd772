using System.Threading.Tasks;

namespace WorkerServiceZalleTia.Interfaces
{
    /// <summary>
    /// Sincronizar returns a plain Task, with no success flag to inspect.
    /// </summary>
    public interface IProductoSincronizacionService
    {
        Task Sincronizar();
    }
}
