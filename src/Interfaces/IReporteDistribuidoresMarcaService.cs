using System.Threading.Tasks;

namespace WorkerServiceZalleTia.Interfaces
{
	/// <summary>
	/// One parameterless asynchronous operation whose Task carries no value.
	/// </summary>
	public interface IReporteDistribuidoresMarcaService
	{
		Task EnviarReporteDistribuidoresMelvirix();
	}
}
