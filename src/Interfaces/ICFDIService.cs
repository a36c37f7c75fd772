/*
 * Contract with one asynchronous operation, ProcesaUuids, that returns no result value.
 */
using System.Threading.Tasks;

namespace WorkerServiceZalleTia.Interfaces
{
	public interface ICFDIService
	{
		Task ProcesaUuids();
	}
}
