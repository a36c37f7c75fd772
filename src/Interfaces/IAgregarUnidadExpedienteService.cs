/*
 * Single-operation contract; the returned Task signals completion and carries no result.
 */
using System.Threading.Tasks;

namespace WorkerServiceZalleTia.Interfaces
{
    public interface IAgregarUnidadExpedienteService
    {
        Task ExtraerInformacionAgregarUnidad();
    }
}
