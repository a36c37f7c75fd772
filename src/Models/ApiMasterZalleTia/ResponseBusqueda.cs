/*
 * Search response with string estatus, registros and msg plus a PersonaImportadorDto list;
 * registros is text, not a number.
 */
using System.Collections.Generic;

namespace WorkerServiceZalleTia.Models.ApiMasterZalleTia
{    
    public class ResponseBusqueda
    {
        public string estatus { get; set; }
        public string registros { get; set; }
        public string msg { get; set; }
        
        public List<PersonaImportadorDto> data { get; set; }
        
        
        /// <summary>
        /// The defaults keep every member non-null, so a fresh instance has an empty list ready to
        /// iterate.
        /// </summary>
        public ResponseBusqueda()
        {
            estatus = string.Empty;
            registros = string.Empty;
            msg = string.Empty;
            data = new List<PersonaImportadorDto>();
        }
    }
}
