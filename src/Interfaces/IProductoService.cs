using System.Threading.Tasks;

namespace WorkerServiceZalleTia.Interfaces
{
    /// <summary>
    /// One parameterless asynchronous operation whose Task carries no result.
    /// </summary>
    public interface IProductoService
    {
        Task IniciarCargaInicial();
    }
}
