/*
 * Service URLs, plus TamanioPagina and HilosParalelos, which ConfigManager parses as integers from
 * the "Veltavia" keys.
 */
namespace WorkerServiceZalleTia.Configuration
{
    public sealed class KeysSettings
    {
        public string BaseUrl { get; set; }
        public string ServiceApiUrl { get; set; }
        public string UrlParameter { get; set; }
        public string UrlProcesadorConsultas { get; set; }
        public string UrlVeltavia { get; set; }
        public int TamanioPagina { get; set; }
        public int HilosParalelos { get; set; }
    }
}
