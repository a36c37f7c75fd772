/*
 * Quartz job that calls IToastService.ContabilizarPagos once per trigger and logs before and after
 * the call.
 */
using Microsoft.Extensions.Logging;
using Quartz;
using System.Threading.Tasks;
using WorkerServiceZalleTia.Configuration;
using WorkerServiceZalleTia.Interfaces;

namespace WorkerServiceZalleTia.Jobs
{
	/// <summary>
	/// Only one ContabilizarPagos run is active at a time; Quartz holds later triggers until the
	/// current one returns.
	/// </summary>
	[DisallowConcurrentExecution]
	public class ToastPagos : IJob
	{
		private readonly ILogger<ToastPagos> _logger;
		private readonly IToastService _toastService;

		public ToastPagos(ILogger<ToastPagos> logger, IToastService toastService)
		{
			_logger = logger;
			_toastService = toastService;
		}
		public async Task Execute(IJobExecutionContext context)
		{
			_logger.LogInformation($"Iniciando de Contabilización de pagos Toast...");
			// The await keeps the job active for the whole call; a thrown exception reaches Quartz
			// and the closing log is not written.
			await _toastService.ContabilizarPagos();
			_logger.LogInformation($"Finalizando Contabilización de pagos Toast...");
		}
	}
}
