/*
 * One client entry bound from a configuration list, either "Veltavia:Clientes" or
 * "ProcesadorSolicitudes:Clientes", with its Veltavia key pair.
 */
namespace WorkerServiceZalleTia.Configuration
{
    
    public sealed class ClientsSettings
    {
        public string ClientId { get; set; }
        public string Key { get; set; }
        public string Name { get; set; }
        public string VeltaviaApiKey { get; set; }
        public string VeltaviaApiSecret { get; set; }
    }
}
