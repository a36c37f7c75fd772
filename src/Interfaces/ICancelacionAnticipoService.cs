/*
 * Same EnviarRecibosZalleTiaSuite signature as IAutoDocumentService, but kept as a separate type.
 */
using System.Threading.Tasks;

namespace WorkerServiceZalleTia.Interfaces
{
    public interface ICancelacionAnticipoService
    {
        Task EnviarRecibosZalleTiaSuite();
    }
}
