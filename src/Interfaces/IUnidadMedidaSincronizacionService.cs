using System.Threading.Tasks;

namespace WorkerServiceZalleTia.Interfaces
{
    /// <summary>
    /// Sincronizar reports its outcome as a bool inside the returned Task.
    /// </summary>
    public interface IUnidadMedidaSincronizacionService
    {
        Task<bool> Sincronizar();
    }
}
