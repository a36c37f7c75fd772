/*
 * Quartz job whose run awaits IExtraerExpedienteService.ExtraerInformacionExpedientesActualizar;
 * the attribute keeps Quartz from running two instances of this job key together.
 */
using Quartz;
using System.Threading.Tasks;
using WorkerServiceZalleTia.Interfaces;

namespace WorkerServiceZalleTia.Jobs
{
    [DisallowConcurrentExecution]
    public class ExtraerExpedientesActualizarJob : IJob
    {
        private readonly IExtraerExpedienteService _extraerExpedienteService;

        /// <summary>
        /// There is no parameterless constructor, so Quartz needs a job factory that can resolve
        /// this dependency.
        /// </summary>
        public ExtraerExpedientesActualizarJob(IExtraerExpedienteService extraerExpedienteService)
        {
            _extraerExpedienteService = extraerExpedienteService;
        }

        public async Task Execute(IJobExecutionContext context)
        {
            await _extraerExpedienteService.ExtraerInformacionExpedientesActualizar();
        }
    }
}
