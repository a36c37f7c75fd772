using System.Threading.Tasks;

namespace WorkerServiceZalleTia.Interfaces
{
    /// <summary>
    /// Contract of nine parameterless asynchronous extraction operations. Each returns a bare Task,
    /// so callers learn of success or failure only through completion or a faulted Task, never
    /// through a return value.
    /// </summary>
    public interface IExtractorGeneralService
    {
        Task ExtraerInformacionInventarioVehiculosNuevos();
        Task ExtraerInformacionInventarioVehiculosSeminuevos();
        Task ExtraerInformacionInventarioRefacciones();
        Task ExtraerInformacionVentaRefacciones();
        Task ExtraerInformacionVentaVehiculosNuevos();
        Task ExtraerInformacionVentaVehiculosSeminuevos();
        Task ExtraerInformacionVentaServicios();
        Task ExtraerInformacionAgendamientoCitasServicio();
        Task ExtraerInformacionClientesActualizados();
    }
}
