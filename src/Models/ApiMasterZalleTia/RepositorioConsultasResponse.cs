/*
 * Envelope for repository query results: a list of ConsultasLayoutsModel plus a message and a
 * success flag.
 */
using System.Collections.Generic;

namespace WorkerServiceZalleTia.Models.ApiMasterZalleTia
{
    public class RepositorioConsultasResponse
    {
        public List<ConsultasLayoutsModel> data { get; set; }
        public string message { get; set; }
        public bool success { get; set; }
    }
}
