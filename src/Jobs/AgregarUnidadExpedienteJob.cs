/*
 * Quartz job that, on each trigger, awaits the unidad-expediente service's
 * ExtraerInformacionAgregarUnidad call, so the run ends when that task ends.
 */
using Quartz;
using System.Threading.Tasks;
using WorkerServiceZalleTia.Interfaces;

namespace WorkerServiceZalleTia.Jobs
{
    /// <summary>
    /// Quartz will not start a second run of this job key while one is still in progress.
    /// </summary>
    [DisallowConcurrentExecution]
    public class AgregarUnidadExpedienteJob : IJob
    {
        private readonly IAgregarUnidadExpedienteService _unidadExpedienteService;

        public AgregarUnidadExpedienteJob(IAgregarUnidadExpedienteService unidadExpedienteService)
        {
            _unidadExpedienteService = unidadExpedienteService;
        }

        public async Task Execute(IJobExecutionContext context)
        {
            await _unidadExpedienteService.ExtraerInformacionAgregarUnidad();
        }
    }
}
