using Quartz;
using System.Threading.Tasks;
using WorkerServiceZalleTia.Interfaces;

namespace WorkerServiceZalleTia.Jobs
{
    /// <summary>
    /// No concurrency guard, so Quartz may start a run while another is active.
    /// </summary>
    public class DocumentoGenericoJob : IJob
    {
        private readonly IDocumentosGenericosService _autoDocumentService;


        public DocumentoGenericoJob(IDocumentosGenericosService autoDocumentService)
        {
            _autoDocumentService = autoDocumentService;
        }

        /// <summary>
        /// Awaited so the run spans the whole send.
        /// </summary>
        public async Task Execute(IJobExecutionContext context)
        {
            await _autoDocumentService.EnviarDocumentosZalleTiaSuite();
        }
    }
}
