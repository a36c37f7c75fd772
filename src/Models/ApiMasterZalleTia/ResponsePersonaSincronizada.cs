/*
 * Status reply with estatus, codigo and msg strings, each set to empty so a new instance holds no
 * nulls.
 */
namespace WorkerServiceZalleTia.Models.ApiMasterZalleTia
{
    public class ResponsePersonaSincronizada
    {
        public string estatus { get; set; }
        public string codigo { get; set; }
        public string msg { get; set; }

        public ResponsePersonaSincronizada()
        {
            estatus = string.Empty;
            codigo = string.Empty;
            msg = string.Empty;
        }
    }
}
