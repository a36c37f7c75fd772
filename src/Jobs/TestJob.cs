/*
 * Internal Quartz job that only logs a fixed success message and returns an already-completed
 * task, so it does no asynchronous work.
 */
using Microsoft.Extensions.Logging;
using Quartz;
using System.Threading.Tasks;

namespace WorkerServiceZalleTia.Jobs
{
    class TestJob : IJob
    {
        private readonly ILogger<TestJob> _logger;

        public TestJob(ILogger<TestJob> logger)
        {
            _logger = logger;
        }

        public Task Execute(IJobExecutionContext context)
        {
            _logger.LogInformation("Se ejecuta con exito la tarea de Test.");
            return Task.CompletedTask;
        }
    }
}
