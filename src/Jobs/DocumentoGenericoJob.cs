/*
 * Quartz job that awaits IDocumentosGenericosService.EnviarDocumentosZalleTiaSuite each time it
 * fires; that call's completion and any exception it throws become the run's outcome.
 */
using Quartz;
using System.Threading.Tasks;
using WorkerServiceZalleTia.Interfaces;

namespace WorkerServiceZalleTia.Jobs
{
    public class DocumentoGenericoJob : IJob
    {
        /// <summary>
        /// Injected by the container; the job holds no other state.
        /// </summary>
        private readonly IDocumentosGenericosService _documentosGenericosService;


        public DocumentoGenericoJob(IDocumentosGenericosService documentosGenericosService)
        {
            _documentosGenericosService = documentosGenericosService;
        }

        public async Task Execute(IJobExecutionContext context)
        {
            await _documentosGenericosService.EnviarDocumentosZalleTiaSuite();
        }
    }
}
