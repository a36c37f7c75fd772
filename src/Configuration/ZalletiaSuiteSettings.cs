namespace WorkerServiceZalleTia.Configuration
{
    /// <summary>
    /// Suite URL and credentials, filled by ConfigManager from the "Veltavia:ZalletiaSuite" keys.
    /// </summary>
    public sealed class ZalletiaSuiteSettings
    {
        public string ZalletiaSuiteUrl { get; set; }
        public string ApiRepoConsultas { get; set; }
        public string clienteId { get; set; }
        public string clienteSecret { get; set; }
    }
}
