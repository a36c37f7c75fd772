using System.Threading.Tasks;

namespace WorkerServiceZalleTia.Interfaces
{
    /// <summary>
    /// Four parameterless operations, each called by its own Quartz job class.
    /// </summary>
    public interface IToastService
    {
        Task DescargaMenus();
        Task DescargaCategories();
        Task OrderBulk();
        Task ContabilizarPagos();
    }
}
