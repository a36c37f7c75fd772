/*
 * Equivalence response linking idbprosuite with idpersonaexterno, sistemaexterno and
 * nombrebasedatos, alongside estatus, codigo and msg.
 */
namespace WorkerServiceZalleTia.Models.ApiMasterZalleTia
{
    public class ResponseEquivalencia
    {
        public string estatus { get; set; }
        public string codigo { get; set; }
        public string msg { get; set; }
        public int idbprosuite { get; set; }
        public int idpersonaexterno { get; set; }
        public string sistemaexterno { get; set; }
        public string nombrebasedatos { get; set; }
        /// <summary>
        /// Strings start empty and both ids start at 0, so unset ids read as 0 and a new instance
        /// holds no null strings.
        /// </summary>
        public ResponseEquivalencia()
        {
            estatus = string.Empty;
            codigo = string.Empty;
            msg = string.Empty;
            idbprosuite = 0;
            idpersonaexterno = 0;
            sistemaexterno = string.Empty;
            nombrebasedatos = string.Empty;
        }
    }
}
