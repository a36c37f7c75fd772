/*
 * Contract of four parameterless asynchronous operations, each returning a Task with no result.
 */
using System.Threading.Tasks;

namespace WorkerServiceZalleTia.Interfaces
{
    public interface IActivosFijosService
    {
        Task ExportarActivosFijos();
        Task ImportarDepreciacionContable();
        Task ImportarBajasActivosFijos();
        Task ImportarCancelacionesBajasActivosFijos();
    }
}
