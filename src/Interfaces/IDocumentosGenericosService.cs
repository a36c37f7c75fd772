using System.Threading.Tasks;

namespace WorkerServiceZalleTia.Interfaces
{
    /// <summary>
    /// Contract for one asynchronous send operation that yields no result value.
    /// </summary>
    public interface IDocumentosGenericosService
    {
        Task EnviarDocumentosZalleTiaSuite();
    }
}
