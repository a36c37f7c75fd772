/*
 * Quartz job that writes start and end log entries around one awaited call to
 * IToastService.DescargaCategories.
 */
using Microsoft.Extensions.Logging;
using Quartz;
using System.Threading.Tasks;
using WorkerServiceZalleTia.Configuration;
using WorkerServiceZalleTia.Interfaces;

namespace WorkerServiceZalleTia.Jobs
{
	/// <summary>
	/// Carries no DisallowConcurrentExecution attribute, so Quartz may start a new run while an
	/// earlier one is still awaiting the download.
	/// </summary>
	public class ToastCategoriesJob : IJob
	{
		private readonly ILogger<ToastCategoriesJob> _logger;
		private readonly IToastService _toastService;

		public ToastCategoriesJob(ILogger<ToastCategoriesJob> logger, IToastService toastService)
		{
			_logger = logger;
			_toastService = toastService;
		}
		public async Task Execute(IJobExecutionContext context)
		{
			_logger.LogInformation($"Iniciando de descarga de SalesCategories Toast...");
			// An exception from DescargaCategories propagates to Quartz, and the closing log line
			// is then not written.
			await _toastService.DescargaCategories();
			_logger.LogInformation($"Finalizando descarga de SalesCategories Toast...");
		}
	}
}
