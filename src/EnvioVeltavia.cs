/*
 * Processes every client in the configuration one after another and records the start and end of
 * each in the log book. For each client it fetches a layout list from the parameter service. It
 * then hands the client's id, name, key, secret and that list to the repository service, which
 * runs the queries. Each step is awaited before the next begins, so clients run strictly in
 * configuration order and never overlap. A client whose layout list comes back null is skipped
 * after its start entry.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using WorkerServiceZalleTia.Configuration;
using WorkerServiceZalleTia.Interfaces;
using Microsoft.Extensions.Logging;
using Quartz;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Dynamic;
using BitacoraHelper.Models;

namespace WorkerServiceZalleTia
{
    public class EnvioVeltavia
    {
        private readonly IParametrosService _parameterService;
        private readonly IRepositorioConsultasService _repositorioConsultasService;

        private readonly ILogger<EnvioVeltavia> _logger;
        /// <summary>
        /// Reassigned for every client in the loop, so after a run it holds the list of the last
        /// client processed, or null if that lookup returned null.
        /// </summary>
        public List<string> lstLayouts { get; set; }
        public EnvioVeltavia(ILogger<EnvioVeltavia> logger,
         IParametrosService parameterService,
         IRepositorioConsultasService repositorioConsultasService)

            
        {
            _parameterService = parameterService;
            _logger = logger;
            _repositorioConsultasService = repositorioConsultasService;

        }
        
        /// <summary>
        /// Returns only after every client has finished or an exception escapes. Nothing here
        /// catches errors, so a failure for one client stops the remaining clients from being
        /// processed.
        /// </summary>
        public async Task IniciarProcesamiento(ConfigManager configManager)
        {
            _logger.LogInformation("Inicia Procesamiento de Clientes");

            foreach (var client in configManager.ClientsSettings)
            {
                _logger.LogInformation("Inicia Procesamiento del cliente --> " + client.Name);

                // The start and end entries only mark progress, so they are written with
                // Situacion.Exito.
                _repositorioConsultasService.InsertarBitacora(TipoProceso.VeltaviaWorkService, "", "", "", "", "",
                      "", "Inicia Procesamiento del cliente --> " + client.Name, "", FormatoRequest.Text, FormatoRequest.Text,
                      Situacion.Exito, "",client.Name);

                // The configuration manager and the client name are passed so the parameter
                // service can find this client's layouts; the result drives the query step below.
                lstLayouts = await _parameterService.GetConfigClients(configManager, client.Name);
               

                // Only null stops the client here; an empty but non-null list still goes on to the
                // query call and gets a finish entry. A skipped client is left with a start entry
                // and no matching finish entry.
                if (lstLayouts != null)
                {                   

                   await _repositorioConsultasService.ObtenerConsultas(configManager, client.ClientId, client.Name, client.VeltaviaApiKey, client.VeltaviaApiSecret, lstLayouts);                

                    _logger.LogInformation("Termina Procesamiento del cliente --> " + client.Name);

                    _repositorioConsultasService.InsertarBitacora(TipoProceso.VeltaviaWorkService, "", "", "", "", "",
                      "", "Termina Procesamiento del cliente --> " + client.Name, "", FormatoRequest.Text, FormatoRequest.Text,
                      Situacion.Exito, "", client.Name);

                }
            }
        }
    }
}
