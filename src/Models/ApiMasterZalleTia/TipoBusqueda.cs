
/*
 * Bundles nine string criteria, from the external keys to the name parts, rfc, dircorreo and
 * numerotelefono; the constructor sets each to an empty string, so none starts null.
 */
namespace WorkerServiceZalleTia.Models.ApiMasterZalleTia
{
    public class TipoBusqueda
    {
        /// <summary>
        /// Held as a string here, while the other classes in this namespace keep their external id
        /// as an int.
        /// </summary>
        public string idpersosnaexterno { get; set; }
        public string sistemaexterno { get; set; }
        public string nombrebasedatos { get; set; }
        public string nombrerazonsocial { get; set; }
        public string apellidopaterno { get; set; }
        public string apellidomaterno { get; set; }
        public string rfc { get; set; }
        public string dircorreo { get; set; }
        public string numerotelefono { get; set; }

        public TipoBusqueda()
        {
            idpersosnaexterno = "";
            sistemaexterno= "";
            nombrebasedatos= "";
            nombrerazonsocial = "";
            apellidopaterno = "";
            apellidomaterno = "";
            rfc = "";
            dircorreo = "";
            numerotelefono = "";
        }
    }
}
