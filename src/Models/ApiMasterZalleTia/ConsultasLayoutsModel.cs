/*
 * Pairs a key and query string with a string result, a row count, a paging flag and an error text;
 * all strings start null.
 */
namespace WorkerServiceZalleTia.Models.ApiMasterZalleTia
{
    public class ConsultasLayoutsModel
    {
        public string? clave { get; set; }
        public string? consulta { get; set; }
        public string? resultQuery { get; set; }
        public int countRows { get; set; }
        public bool paginado { get; set; }
        public string? error { get; set; }
    }
}
