using System.Threading.Tasks;

namespace WorkerServiceZalleTia.Interfaces
{
    /// <summary>
    /// SincronizarPersonas returns Task&lt;Task&gt;, so one await yields an inner Task that must
    /// itself be awaited.
    /// </summary>
    public interface IPersonaImportadorService
    {
        Task<Task> SincronizarPersonas();
    }
}
