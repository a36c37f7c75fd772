
/*
 * Groups an integer external id with two string keys; the constructor sets them to zero and empty,
 * so a fresh instance holds no nulls.
 */
namespace WorkerServiceZalleTia.Models.ApiMasterZalleTia
{
    public class BuscarEquivalencia
    {
        public int idpersonaexterno { get; set; }
        public string sistemaexterno { get; set; }
        public string nombrebasedatos { get; set; }

        public BuscarEquivalencia ()
        {
            idpersonaexterno = 0;
            sistemaexterno = string.Empty;
            nombrebasedatos = string.Empty;
        }
    }
}
