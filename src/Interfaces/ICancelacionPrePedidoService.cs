/*
 * Same EnviarDocumentosZalleTiaSuite signature as IDocumentosGenericosService and
 * IRemoveInvoiceService, kept as its own type.
 */
using System.Threading.Tasks;

namespace WorkerServiceZalleTia.Interfaces
{
    public interface ICancelacionPrePedidoService
    {
        Task EnviarDocumentosZalleTiaSuite();
    }
}
