using System.Threading.Tasks;

namespace WorkerServiceZalleTia.Interfaces
{
    /// <summary>
    /// Single asynchronous send operation; completion is the only signal it returns.
    /// </summary>
    public interface IRemoveInvoiceService
    {
        Task EnviarDocumentosZalleTiaSuite();
    }
}
