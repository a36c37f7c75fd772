/*
 * Pulls person changes from the master API, applies them to the suite, then reports back to the
 * master which persons were handled. SincronizarPersonas runs four steps in a fixed order: new
 * persons, modified persons, pending equivalences, then deletions. Each step fetches its list from
 * the master, sends it to the suite, and catches and logs its own errors, so the later steps still
 * run. The modify and equivalence steps add the external ids they completed to the shared
 * lstIdPersonaSync list, which SincronizarPersonas resets at the start and posts to the master's
 * sync endpoint at the end. Deletions are confirmed to the master inside their own step instead of
 * through that list.
 */
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using RestSharp;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using WorkerServiceZalleTia.Interfaces;
using WorkerServiceZalleTia.Models.ApiMasterZalleTia;

namespace WorkerServiceZalleTia.Services
{
    public class PersonaImportadorService : IPersonaImportadorService
    {
        private readonly ILogger<ProductoService> _logger;
        private readonly IConfiguration _configuration;
        /// <summary>
        /// Holds the external ids confirmed during the current run, filled by
        /// ObtenerPersonasModifica and GuardarEquivalencia. It stays null until SincronizarPersonas
        /// first runs, so those methods rely on being reached through it. No duplicates are
        /// removed, so an id that was both modified and matched by equivalence is sent twice.
        /// </summary>
        private List<int> lstIdPersonaSync;
        public PersonaImportadorService(ILogger<ProductoService> logger, IConfiguration configuration)
        {
            _logger = logger;
            _configuration = configuration;
        }

        /// <summary>
        /// Awaits the steps one after another because ObtenerPersonasModifica and
        /// GuardarEquivalencia append to lstIdPersonaSync, and the final sync must see all of their
        /// ids. Step failures never reach the caller; each step logs them itself.
        /// </summary>
        public async Task<Task> SincronizarPersonas()
        {
            // A fresh list for each run keeps ids confirmed in an earlier run from being sent
            // again.
            lstIdPersonaSync = new List<int>();
            await ObtenerPersonasAlta();
            await ObtenerPersonasModifica();
            await ConsultaPersonasEquivalencia();
            await ConsultaPersonasBaja();

            // Each queued id becomes an object with only idpersonaexterno set, so ids 7 and 12
            // give two objects carrying 7 and 12.
            List<PersonaImportadorEliminar> sincronizar = new List<PersonaImportadorEliminar>();
            lstIdPersonaSync.ForEach(x =>
            {
                sincronizar.Add(new PersonaImportadorEliminar() { idpersonaexterno = x });
            });

            // With nothing queued, no sync request is made. A run in which the modify and
            // equivalence steps failed or found nothing therefore sends nothing here.
            if (sincronizar.Any())
            {
                string jsonString = JsonConvert.SerializeObject(sincronizar);
                await SincronizaPersona(jsonString);
            }

            // The returned task completes after the final sync. Its result is an already completed
            // task that carries no data.
            return Task.CompletedTask;
        }

        /// <summary>
        /// Fetches the persons the master system reports as new and creates them in the suite. The
        /// ids of new persons are not added to lstIdPersonaSync. The list is returned even when the
        /// create call failed, because CreatePersonaZalleTiaSuite only logs its outcome.
        /// </summary>
        private async Task<List<PersonaImportadorDto>> ObtenerPersonasAlta()
        {
            List<PersonaImportadorDto> result = new List<PersonaImportadorDto>();
            try
            {
                // A new client is created for each call, and the using declaration disposes it at
                // the end of the try block.
                using var client = new RestClient(_configuration["Servicios:ApiMaster:UrlBase"]);
                var request = new RestRequest(_configuration["Servicios:ApiMaster:GetPersonaAlta"], Method.Get);
                request.AddHeader("Content-Type", "application/json");
                // Every master API call identifies the dealer through this header, which is read
                // from configuration.
                request.AddHeader("IdDealer", _configuration["Servicios:ApiMaster:IdDealer"]);
                var response = await client.ExecuteAsync(request);

                if (response.IsSuccessful)
                {
                    // Deserializing an empty or "null" body yields null, and the check below turns
                    // that into an empty list.
                    result = JsonConvert.DeserializeObject<List<PersonaImportadorDto>>(response.Content.ToString());
                    _logger.LogInformation("Resultado ApiMaster.validaraltapersona: " + response.Content.ToString());
                }
                else
                {
                    _logger.LogInformation("Error de Comunicación ApiMaster.validaraltapersona: " + response.StatusDescription.ToString());
                }

                if (result is null)
                {
                    result = new List<PersonaImportadorDto>();
                }

                // An empty list skips the suite call entirely, whether it comes from a failed
                // request or from a master with nothing new.
                if (result.Any())
                {
                    string jsonString = JsonConvert.SerializeObject(result);
                    await CreatePersonaZalleTiaSuite(jsonString);
                }
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "PersonaImportadorService.ObtenerPersonasAlta");
            }

            return result;
        }
        
        private async Task<List<PersonaImportadorDto>> ObtenerPersonasModifica()
        {
            List<PersonaImportadorDto> result = new List<PersonaImportadorDto>();
            try
            {
                using var client = new RestClient(_configuration["Servicios:ApiMaster:UrlBase"]);
                var request = new RestRequest(_configuration["Servicios:ApiMaster:GetPersonaModifica"], Method.Get);
                request.AddHeader("Content-Type", "application/json");
                request.AddHeader("IdDealer", _configuration["Servicios:ApiMaster:IdDealer"]);
                var response = await client.ExecuteAsync(request);

                if (response.IsSuccessful)
                {
                    // The body is expected to be a JSON array of persons. Any other shape throws
                    // inside the try and is logged, and the step returns its initial empty list
                    // without updating the suite.
                    result = JsonConvert.DeserializeObject<List<PersonaImportadorDto>>(response.Content.ToString());
                    _logger.LogInformation("Resultado ApiMaster.validarmodificapersona: " + response.Content.ToString());
                }
                else
                {
                    _logger.LogInformation("Error de Comunicación ApiMaster.validarmodificapersona: " + response.StatusDescription.ToString());
                }

                if (result is null)
                {
                    result = new List<PersonaImportadorDto>();
                }

                if (result.Any())
                {
                    string jsonString = JsonConvert.SerializeObject(result);
                    // The ids are queued only when the suite took the update, so a refused
                    // update stays pending for the next run.
                    if (await UpdatePersonaZalleTiaSuite(jsonString))
                    {
                        // Every person in the batch is queued because the suite answers for the
                        // whole batch at once. One refused call leaves all of them unqueued.
                        result.ForEach(x =>
                        {
                            lstIdPersonaSync.Add(x.idpersonaexterno);
                        });
                    }
                }
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "PersonaImportadorService.ObtenerPersonasModifica");
            }

            return result;
        }

        /// <summary>
        /// Finds the persons that the master reports as pending equivalence and asks the suite
        /// about them. GuardarEquivalencia then stores the suite's answer in the master and queues
        /// the matched ids.
        /// </summary>
        private async Task<List<BuscarEquivalencia>> ConsultaPersonasEquivalencia()
        {
            List<BuscarEquivalencia> result = new List<BuscarEquivalencia>();
            try
            {
                using var client = new RestClient(_configuration["Servicios:ApiMaster:UrlBase"]);
                // Nothing is queued directly in this step. Ids reach lstIdPersonaSync only through
                // GuardarEquivalencia, after both the suite call and the master call succeed.
                var request = new RestRequest(_configuration["Servicios:ApiMaster:GetPendienteEquivalencia"], Method.Get);
                request.AddHeader("Content-Type", "application/json");
                request.AddHeader("IdDealer", _configuration["Servicios:ApiMaster:IdDealer"]);
                var response = await client.ExecuteAsync(request);

                if (response.IsSuccessful)
                {
                    result = JsonConvert.DeserializeObject<List<BuscarEquivalencia>>(response.Content.ToString());
                    _logger.LogInformation("Resultado ApiMaster.obtenerequivalencias: " + response.Content.ToString());
                }
                else
                {
                    _logger.LogInformation("Error de Comunicación ApiMaster.obtenerequivalencias: " + response.StatusDescription.ToString());
                }

                if (result is null)
                {
                    result = new List<BuscarEquivalencia>();
                }

                if (result.Any())
                {
                    // The list object is passed as it is. RestSharp serializes it as the request
                    // body.
                    await ConsultaEquivalenciaPersonaZalleTiaSuite(result);
                }
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "PersonaImportadorService.ConsultaPersonasEquivalencia");
            }

            return result;
        }

        /// <summary>
        /// Fetches the persons deleted in the master system, deletes them in the suite, then, when
        /// the suite took the deletion, confirms them to the master with only their idpersonaexterno.
        /// </summary>
        private async Task<List<PersonaImportadorEliminar>> ConsultaPersonasBaja()
        {
            List<PersonaImportadorEliminar> result = new List<PersonaImportadorEliminar>();
            try
            {
                using var client = new RestClient(_configuration["Servicios:ApiMaster:UrlBase"]);
                var request = new RestRequest(_configuration["Servicios:ApiMaster:GetBajaPersona"], Method.Get);
                request.AddHeader("Content-Type", "application/json");
                request.AddHeader("IdDealer", _configuration["Servicios:ApiMaster:IdDealer"]);
                var response = await client.ExecuteAsync(request);

                if (response.IsSuccessful)
                {
                    // The master's deleted persons are read with the same type that is later used
                    // for the confirmation payload.
                    result = JsonConvert.DeserializeObject<List<PersonaImportadorEliminar>>(response.Content.ToString());
                    _logger.LogInformation("Resultado ApiMaster.bajapersona: " + response.Content.ToString());
                }
                else
                {
                    _logger.LogInformation("Error de Comunicación ApiMaster.bajapersona: " + response.StatusDescription.ToString());
                }

                if (result is null)
                {
                    result = new List<PersonaImportadorEliminar>();
                }

                if (result.Any())
                {
                    string jsonString = JsonConvert.SerializeObject(result);
                    if (await DeletePersonaZalleTiaSuite(jsonString))
                    {
                        // The confirmation is rebuilt with only idpersonaexterno set, so any other
                        // data the master returned for these persons is not echoed back.
                        List<PersonaImportadorEliminar> sincronizar = new List<PersonaImportadorEliminar>();
                        result.ForEach(x =>
                        {
                            sincronizar.Add(new PersonaImportadorEliminar() { idpersonaexterno = x.idpersonaexterno });
                        });
                        string sincronizar_resultado = JsonConvert.SerializeObject(sincronizar);
                        // These ids are confirmed here and not queued in lstIdPersonaSync, so the
                        // final sync in SincronizarPersonas does not repeat them.
                        await SincronizaPersona(sincronizar_resultado);
                    }
                }
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "PersonaImportadorService.ConsultaPersonasBaja");
            }

            return result;
        }
        #region MetodosApiMaster
        /// <summary>
        /// Posts the suite's equivalence answer to the master unchanged. It then reads the master's
        /// reply as a list of ResponseEquivalencia and queues the external ids that received a
        /// suite id.
        /// </summary>
        private async Task GuardarEquivalencia(object content)
        {
            try
            {
                using var client = new RestClient(_configuration["Servicios:ApiMaster:UrlBase"]);
                var request = new RestRequest(_configuration["Servicios:ApiMaster:PostEquivalencia"], Method.Post);
                request.AddHeader("IdDealer", _configuration["Servicios:ApiMaster:IdDealer"]);
                request.AddHeader("Content-Type", "application/json");
                request.AddJsonBody(content, "application/json");
                var response = await client.ExecuteAsync(request);

                if (response.IsSuccessful)
                {
                    _logger.LogInformation("Resultado ApiMaster.equivalenciapersona: " + response.Content.ToString());
                    // A reply that is null or not a JSON array makes this line or the next one
                    // throw. The catch logs it and nothing is queued.
                    var result = JsonConvert.DeserializeObject<List<ResponseEquivalencia>>(response.Content.ToString());
                    result.ForEach(x =>
                    {
                        // Only a positive idbprosuite counts as a match. A reply holding
                        // idpersonaexterno 7 with idbprosuite 120 and idpersonaexterno 8 with
                        // idbprosuite 0 queues 7 and not 8.
                        if (x.idbprosuite > 0)
                        {
                            lstIdPersonaSync.Add(x.idpersonaexterno);
                        }
                    });
                }
                else
                {
                    _logger.LogInformation("Error de Comunicación ApiMaster.equivalenciapersona: " + response.StatusDescription.ToString());
                }
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "PersonaImportadorService.GuardarEquivalencia");
            }
        }

        /// <summary>
        /// Confirms to the master that the listed persons were synchronized. It is used both for
        /// deletions and for the end-of-run batch, and its outcome is only logged.
        /// </summary>
        private async Task SincronizaPersona(object content)
        {
            try
            {
                using var client = new RestClient(_configuration["Servicios:ApiMaster:UrlBase"]);
                var request = new RestRequest(_configuration["Servicios:ApiMaster:PostSincronizaPersona"], Method.Post);
                request.AddHeader("IdDealer", _configuration["Servicios:ApiMaster:IdDealer"]);
                request.AddHeader("Content-Type", "application/json");
                request.AddJsonBody(content, "application/json");
                var response = await client.ExecuteAsync(request);

                if (response.IsSuccessful)
                {
                    _logger.LogInformation("Resultado ApiMaster.personasincronizada: " + response.Content.ToString());
                }
                else
                {
                    _logger.LogInformation("Error de Comunicación ApiMaster.personasincronizada: " + response.StatusDescription.ToString());
                }
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "PersonaImportadorService.SincronizaPersona");
            }
        }
        #endregion

        #region MetodosZalleTiaSuite
        /// <summary>
        /// Suite calls send no IdDealer header, unlike the master calls. Each of them logs its
        /// outcome and never throws; update and delete return whether the suite took the call.
        /// </summary>
        private async Task CreatePersonaZalleTiaSuite(object content)
        {
            try
            {
                using var client = new RestClient(_configuration["Servicios:ZalleTiaSuite:UrlBase"]);
                var request = new RestRequest(_configuration["Servicios:ZalleTiaSuite:PostAltaPersona"], Method.Post);
                request.AddHeader("Content-Type", "application/json");
                request.AddJsonBody(content, "application/json");
                var response = await client.ExecuteAsync(request);

                if (response.IsSuccessful)
                {
                    _logger.LogInformation("Resultado ZalleTiaSuite.agregarpersona: " + response.Content.ToString());
                }
                else
                {
                    _logger.LogInformation("Error de Comunicación ZalleTiaSuite.agregarpersona: " + response.StatusDescription.ToString());
                }
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "PersonaImportadorService.CreatePersonaZalleTiaSuite");
            }
        }

        /// <summary>
        /// A true result means only that the HTTP status was successful. The body is logged but not
        /// inspected, so ObtenerPersonasModifica queues ids on the status alone.
        /// </summary>
        private async Task<bool> UpdatePersonaZalleTiaSuite(object content)
        {
            try
            {
                using var client = new RestClient(_configuration["Servicios:ZalleTiaSuite:UrlBase"]);
                var request = new RestRequest(_configuration["Servicios:ZalleTiaSuite:PostModificaPersona"], Method.Post);
                request.AddHeader("Content-Type", "application/json");
                request.AddJsonBody(content, "application/json");
                var response = await client.ExecuteAsync(request);

                if (response.IsSuccessful)
                {
                    _logger.LogInformation("Resultado ZalleTiaSuite.modificarpersona: " + response.Content.ToString());
                    return true;
                }
                else
                {
                    _logger.LogInformation("Error de Comunicación ZalleTiaSuite.modificarpersona: " + response.StatusDescription.ToString());
                }
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "PersonaImportadorService.UpdatePersonaZalleTiaSuite");
            }

            return false;
        }

        /// <summary>
        /// Returns true only for a successful status. It returns false after a failed status or any
        /// exception, and ConsultaPersonasBaja then skips its confirmation to the master.
        /// </summary>
        private async Task<bool> DeletePersonaZalleTiaSuite(object content)
        {
            try
            {
                using var client = new RestClient(_configuration["Servicios:ZalleTiaSuite:UrlBase"]);
                var request = new RestRequest(_configuration["Servicios:ZalleTiaSuite:PostBajaPersona"], Method.Post);
                request.AddHeader("Content-Type", "application/json");
                request.AddJsonBody(content, "application/json");
                var response = await client.ExecuteAsync(request);

                if (response.IsSuccessful)
                {
                    _logger.LogInformation("Resultado ZalleTiaSuite.bajapersona: " + response.Content.ToString());
                    return true;
                }
                else
                {
                    _logger.LogInformation("Error de Comunicación ZalleTiaSuite.bajapersona: " + response.StatusDescription.ToString());
                }
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "PersonaImportadorService.DeletePersonaZalleTiaSuite");
            }

            return false;
        }

        /// <summary>
        /// Sends the pending equivalence list as a JSON body on a GET request. It forwards the
        /// suite's reply body, as a string, to GuardarEquivalencia.
        /// </summary>
        private async Task ConsultaEquivalenciaPersonaZalleTiaSuite(object content)
        {
            try
            {
                using var client = new RestClient(_configuration["Servicios:ZalleTiaSuite:UrlBase"]);
                var request = new RestRequest(_configuration["Servicios:ZalleTiaSuite:GetEquivalencia"], Method.Get);
                request.AddHeader("Content-Type", "application/json");
                request.AddJsonBody(content, "application/json");
                var response = await client.ExecuteAsync(request);

                if (response.IsSuccessful)
                {
                    _logger.LogInformation("Resultado ZalleTiaSuite.equivalenciapersona: " + response.Content.ToString());
                    // The master save happens only after a successful suite reply, so a failed
                    // suite call ends the equivalence chain for this run.
                    await GuardarEquivalencia(response.Content.ToString());
                }
                else
                {
                    _logger.LogInformation("Error de Comunicación ZalleTiaSuite.equivalenciapersona: " + response.StatusDescription.ToString());
                }
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "PersonaImportadorService.ConsultaEquivalenciaPersonaZalleTiaSuite");
            }
        }
        #endregion
    }
}
