using System.Threading.Tasks;

namespace WorkerServiceZalleTia.Interfaces
{
    /// <summary>
    /// Single asynchronous extraction operation that returns no value to its caller.
    /// </summary>
    public interface IExtraerExpedienteService
    {
        Task ExtraerInformacionExpedientesActualizar();
    }
}
