/*
 * One-method contract whose Task reports completion only and returns no data.
 */
using System.Threading.Tasks;

namespace WorkerServiceZalleTia.Interfaces
{
    public interface IAutoDocumentService
    {
        Task EnviarRecibosZalleTiaSuite();
    }
}
