/*
 * Quartz job that runs IToastService.OrderBulk once per trigger, with a log entry before and
 * after.
 */
using Microsoft.Extensions.Logging;
using Quartz;
using System.Threading.Tasks;
using WorkerServiceZalleTia.Configuration;
using WorkerServiceZalleTia.Interfaces;

namespace WorkerServiceZalleTia.Jobs
{
	/// <summary>
	/// Prevents two OrderBulk runs at once; a trigger that fires mid-run waits until the current
	/// run completes.
	/// </summary>
	[DisallowConcurrentExecution]

	public class ToastOrdersBulkJob : IJob
	{
		private readonly ILogger<ToastOrdersBulkJob> _logger;
		private readonly IToastService _toastService;

		public ToastOrdersBulkJob(ILogger<ToastOrdersBulkJob> logger, IToastService toastService)
		{
			_logger = logger;
			_toastService = toastService;
		}
		public async Task Execute(IJobExecutionContext context)
		{
			_logger.LogInformation($"Iniciando Toast OrderBulk...");
			// The job stays active until OrderBulk completes; if it throws, Quartz receives the
			// exception and the finishing message is skipped.
			await _toastService.OrderBulk();
			_logger.LogInformation($"Finalizando Toast OrderBulk...");
		}
	}
}
