/*
 * One "Veltavia:Reglas" entry: layout names plus initial and final rule strings.
 */
namespace WorkerServiceZalleTia.Configuration
{
    public class ReglasSettings
    {
        public string[] Layouts { get; set; }
        public string ReglaInicial { get; set; }
        public string ReglaFinal { get; set; }
    }
}
