/*
 * Builds typed settings from IConfiguration in the constructor. The client and rule lists are
 * bound whole from the "Veltavia:Clientes" and "Veltavia:Reglas" sections. The key and suite
 * settings are filled one value at a time through GetConfigValue. A missing or empty single value
 * throws ArgumentNullException, so construction fails instead of leaving a blank URL or count.
 */
using Microsoft.Extensions.Configuration;
using System;
using System.Collections.Generic;
using System.Linq;

namespace WorkerServiceZalleTia.Configuration
{
    /// <summary>
    /// Reads the Veltavia settings once at construction time.
    /// </summary>
    public sealed class ConfigManager
    {
        /// <summary>
        /// Never null once constructed.
        /// </summary>
        public List<ClientsSettings> ClientsSettings{ get; set; }
        /// <summary>
        /// Can be null after construction; see GetReglasSettings.
        /// </summary>
        public List<ReglasSettings> ReglasSettings { get; set; }
        public KeysSettings KeysSettings { get; set; }
        public ZalletiaSuiteSettings ZalletiaSuiteSettings { get; set; }

        public ConfigManager(IConfiguration configuration)
        {
            // Must exist before GetClientSettings, whose ?? fallback hands back this same list.
            this.ClientsSettings = new List<ClientsSettings>();
            GetClientSettings(configuration);

            // Both objects must exist before GetKeysSettings, which assigns into their properties
            // instead of replacing them.
            this.KeysSettings = new KeysSettings();
            this.ZalletiaSuiteSettings = new ZalletiaSuiteSettings();
            GetKeysSettings(configuration);

            this.ReglasSettings = new List<ReglasSettings>();
            GetReglasSettings(configuration);
        }

        /// <summary>
        /// Every key goes through GetConfigValue, so the first missing or empty key throws and the
        /// keys after it are not read.
        /// </summary>
        private void GetKeysSettings(IConfiguration configuration)
        {
            KeysSettings.ServiceApiUrl = GetConfigValue("Veltavia:ServiceApiMasterZalletia:ServiceAPI", configuration);
            KeysSettings.UrlParameter = GetConfigValue("Veltavia:ServiceApiMasterZalletia:UrlParameter", configuration);
            KeysSettings.UrlProcesadorConsultas = GetConfigValue("Veltavia:ServiceApiMasterZalletia:UrlProcesadorConsultas", configuration);
            KeysSettings.UrlVeltavia = GetConfigValue("Veltavia:UrlVeltavia", configuration);
            // Convert.ToInt32 throws FormatException for text such as "4a", and OverflowException
            // for values beyond the Int32 range.
            KeysSettings.HilosParalelos = Convert.ToInt32(GetConfigValue("Veltavia:HilosParalelos", configuration));
            KeysSettings.TamanioPagina = Convert.ToInt32(GetConfigValue("Veltavia:TamanioPagina", configuration));
            ZalletiaSuiteSettings.ZalletiaSuiteUrl = GetConfigValue("Veltavia:ZalletiaSuite:UrlBprosuite", configuration);
            ZalletiaSuiteSettings.ApiRepoConsultas = GetConfigValue("Veltavia:ZalletiaSuite:ApiRepoConsultas", configuration);
            ZalletiaSuiteSettings.clienteId = GetConfigValue("Veltavia:ZalletiaSuite:clientId", configuration);
            ZalletiaSuiteSettings.clienteSecret = GetConfigValue("Veltavia:ZalletiaSuite:clientSecret", configuration);
        }
        private void GetClientSettings(IConfiguration configuration)
        {
            
            try
            {
                // An absent section keeps the empty list set in the constructor.
                this.ClientsSettings = configuration.GetSection("Veltavia:Clientes").Get<List<ClientsSettings>>() ?? this.ClientsSettings;
            }
            catch (Exception ex)
            {
                // Any binding failure, such as text that cannot convert to a property type, is
                // rethrown wrapped, with the original kept as the inner exception.
                throw new Exception("ERROR getting Configuration Settings.  EXCEPTION INFORMATION:  ", ex);
            }
        }
        private void GetReglasSettings(IConfiguration configuration)
        {

            try
            {
                // Get returns null for an absent section, so ReglasSettings then becomes null and
                // the empty list from the constructor is replaced.
                this.ReglasSettings = configuration.GetSection("Veltavia:Reglas").Get<List<ReglasSettings>>();
            }
            catch (Exception ex)
            {
                throw new Exception("ERROR getting Configuration Settings.  EXCEPTION INFORMATION:  ", ex);
            }
        }
        private string GetConfigValue(
        string parameterKey,
        IConfiguration configuration)
        {

            // Null and empty are treated alike: "Veltavia:TamanioPagina": "" throws
            // ArgumentNullException whose ParamName is that key.
            if (string.IsNullOrEmpty(configuration[parameterKey]))
            {
                throw new ArgumentNullException(parameterKey, "Could not read the value from the appsettings.json");
            }

            return configuration[parameterKey];
        }
    }
}
