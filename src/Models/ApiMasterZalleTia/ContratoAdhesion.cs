/*
 * Flat DTO of ten string fields grouped by the prefixes RegPublico, RepLegal and TesNotarial. The
 * constructor sets every field to an empty string, so a new instance has no null members. Those
 * members serialize as empty strings rather than null.
 */
namespace WorkerServiceZalleTia.Models.ApiMasterZalleTia
{
    public class ContratoAdhesion
    {
        public string RegPublicoEstado { get; set; }
        public string RegPublicoFecha { get; set; }
        public string RegPublicoNumero { get; set; }
        public string RepLegalEstado { get; set; }
        public string RepLegalNotario { get; set; }
        public string RepLegalNotNumero { get; set; }
        public string TesNotarialEstado { get; set; }
        public string TesNotarialNotNumero { get; set; }
        public string TesNotarialNotario { get; set; }
        public string TesNotarialNumero { get; set; }

        /// <summary>
        /// These are explicit defaults: any property a deserializer leaves unset keeps the empty
        /// string.
        /// </summary>
        public ContratoAdhesion()
        {
            RegPublicoEstado = string.Empty;
            RegPublicoFecha = string.Empty;
            RegPublicoNumero = string.Empty;
            RepLegalEstado = string.Empty;
            RepLegalNotario = string.Empty;
            RepLegalNotNumero = string.Empty;
            TesNotarialEstado = string.Empty;
            TesNotarialNotNumero = string.Empty;
            TesNotarialNotario = string.Empty;
            TesNotarialNumero = string.Empty;
        }
    }

}
