/*
 * Quartz job that wraps IToastService.DescargaMenus between a start log entry and a finish log
 * entry.
 */
using Microsoft.Extensions.Logging;
using Quartz;
using System.Threading.Tasks;
using WorkerServiceZalleTia.Configuration;
using WorkerServiceZalleTia.Interfaces;

namespace WorkerServiceZalleTia.Jobs
{
	/// <summary>
	/// Quartz waits for a running instance to finish before starting another, so overlapping
	/// triggers are delayed, not run in parallel.
	/// </summary>
	[DisallowConcurrentExecution]

	public class ToastJob : IJob
	{
		private readonly ILogger<ToastJob> _logger;
		private readonly IToastService _toastService;

		public ToastJob(ILogger<ToastJob> logger, IToastService toastService)
		{
			_logger = logger;
			_toastService = toastService;
		}
		public async Task Execute(IJobExecutionContext context)
		{
			_logger.LogInformation($"Iniciando ToastJob...");
			// Awaited, so the job counts as running until the menus finish; an exception skips the
			// final log entry.
			await _toastService.DescargaMenus();
			_logger.LogInformation($"Finalizando ToastJob...");
		}
	}
}
