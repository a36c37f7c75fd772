/*
 * Sets up the host that runs the worker as a Windows service. The host registers a fixed set of
 * Quartz jobs and runs Quartz as a hosted service. It also registers the services those jobs
 * depend on. Application logging goes through Serilog, which writes to daily files only when a log
 * folder is configured. The Serilog logger is built inside the services callback and is read by
 * the logging provider added afterwards.
 */
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Logging;
using Quartz;
using Serilog;
using WorkerServiceZalleTia.Extensions;
using WorkerServiceZalleTia.Jobs;
using WorkerServiceZalleTia.Jobs.ProcesadorSolicitudes;
using WorkerServiceZalleTia.Configuration;
using WorkerServiceZalleTia.Interfaces;
using WorkerServiceZalleTia.Services;
using System.Net.Http.Headers;

namespace WorkerServiceZalleTia
{
    public class Program
    {
        /// <summary>
        /// Run blocks until the host shuts down, so the process stays alive for as long as the
        /// scheduler does.
        /// </summary>
        public static void Main(string[] args)
        {
            CreateHostBuilder(args).Build().Run();
        }

        public static IHostBuilder CreateHostBuilder(string[] args)
        {
            // The default builder loads appsettings, environment variables and command-line
            // arguments. It also adds the standard logging providers, which stay active alongside
            // Serilog. UseWindowsService only changes lifetime handling when the process is
            // started by the Windows service manager. Run from a console, it behaves as a normal
            // console host.
            return Host.CreateDefaultBuilder(args)

                .UseWindowsService()
                .ConfigureServices((hostContext, services) =>
                {
                    // Each job type is handed the host configuration through the AddJobAndTrigger
                    // extension. A new job needs both its own call here and registrations below
                    // for any services it takes in its constructor.
                    services.AddQuartz(q =>
                    {

                        // Agregar los trabajos aquí
                        q.AddJobAndTrigger<TestJob>(hostContext.Configuration);
                        q.AddJobAndTrigger<ProcesadorSolicitudesJob>(hostContext.Configuration);
                        q.AddJobAndTrigger<SincronizaProductoJob>(hostContext.Configuration);
                        q.AddJobAndTrigger<CargaInicialProductoJob>(hostContext.Configuration);
                        q.AddJobAndTrigger<SincronizadorPersonaJob>(hostContext.Configuration);
                        q.AddJobAndTrigger<VeltaviaJob>(hostContext.Configuration);

                        q.AddJobAndTrigger<ExtraerInformacionInventarioVehiculosNuevosJob>(hostContext.Configuration);
                        q.AddJobAndTrigger<ExtraerInformacionInventarioVehiculosSeminuevosJob>(hostContext.Configuration);
                        q.AddJobAndTrigger<ExtraerInformacionInventarioRefaccionesJob>(hostContext.Configuration);

                        q.AddJobAndTrigger<ExtraerInformacionVentaVehiculosNuevosJob>(hostContext.Configuration);
                        q.AddJobAndTrigger<ExtraerInformacionVentaVehiculosSeminuevosJob>(hostContext.Configuration);
                        q.AddJobAndTrigger<ExtraerInformacionVentaRefaccionesJob>(hostContext.Configuration);
                        q.AddJobAndTrigger<ExtraerInformacionVentaServiciosJob>(hostContext.Configuration);

                        q.AddJobAndTrigger<ExtraerInformacionAgendamientoCitasServicioJob>(hostContext.Configuration);
                        q.AddJobAndTrigger<ExtraerInformacionClientesActualizadosJob>(hostContext.Configuration);
                        q.AddJobAndTrigger<EnviarReporteDistribuidoresMelvirixJob>(hostContext.Configuration);

                        q.AddJobAndTrigger<ExportarActivosFijosJob>(hostContext.Configuration);
                        q.AddJobAndTrigger<ImportarDepreciacionContableJob>(hostContext.Configuration);
                        q.AddJobAndTrigger<ImportarBajasActivosFijosJob>(hostContext.Configuration);
                        q.AddJobAndTrigger<ImportarCancelacionesBajasActivosFijosJob>(hostContext.Configuration);

                        q.AddJobAndTrigger<ToastJob>(hostContext.Configuration);
                        q.AddJobAndTrigger<ToastOrdersBulkJob>(hostContext.Configuration);
                        q.AddJobAndTrigger<ToastCategoriesJob>(hostContext.Configuration);
                        q.AddJobAndTrigger<ToastPagos>(hostContext.Configuration);

                        // EXPEDIENTES
                        q.AddJobAndTrigger<ExtraerExpedientesActualizarJob>(hostContext.Configuration);
                        q.AddJobAndTrigger<AgregarUnidadExpedienteJob>(hostContext.Configuration);

                        // CFDI
                        q.AddJobAndTrigger<AutoDocumentJob>(hostContext.Configuration);
                        q.AddJobAndTrigger<CancelacionAnticipoJob>(hostContext.Configuration);
                        q.AddJobAndTrigger<DocumentoGenericoJob>(hostContext.Configuration);
                        q.AddJobAndTrigger<RemoveInvoiceJob>(hostContext.Configuration);
                        q.AddJobAndTrigger<CancelacionPrePedidosJob>(hostContext.Configuration);
                        q.AddJobAndTrigger<CFDIJob>(hostContext.Configuration);
                    });

                    // With WaitForJobsToComplete set, stopping the host waits for running jobs to
                    // finish. Stopping the Windows service can therefore take as long as the
                    // longest job still executing.
                    services.AddQuartzHostedService(q => q.WaitForJobsToComplete = true);

                    // Scoped services get one instance per dependency-injection scope. Code with a
                    // longer lifetime has to create a scope to resolve them, or each would be held
                    // for the life of that code.
                    services.AddScoped<IProductoService, ProductoService>();
                    services.AddScoped<IProductoSincronizacionService, ProductoSincronizacionService>();

                    services.AddScoped<IUnidadMedidaSincronizacionService, UnidadMedidaSincronizacionService>();
                    services.AddScoped<ICaracteristicaSincronizacionService, CaracteristicaSincronizacionService>();


                    services.AddScoped<IExtractorGeneralService, ExtractorGeneralService>();

                    services.AddScoped<IReporteDistribuidoresMarcaService, ReporteDistribuidoresMarcaService>();

                    services.AddScoped<IPersonaImportadorService, PersonaImportadorService>();

                    services.AddScoped<IParametrosService, ParametrosService>();
                    services.AddScoped<IRepositorioConsultasService, RepositorioConsultasService>();
                    services.AddScoped<IActivosFijosService, ActivosFijosService>();

                    // A single ConfigManager instance is shared by every job and scope for the
                    // whole life of the host.
                    services.AddSingleton<ConfigManager>();

                    services.AddScoped<IToastService, ToastService>();

                    services.AddScoped<IAutoDocumentService, AutoDocumentService>();

                    services.AddScoped<ICancelacionAnticipoService, CancelacionAnticipoService>();

                    services.AddScoped<IDocumentosGenericosService, DocumentosGenericosService>();

                    services.AddScoped<IRemoveInvoiceService, RemoveInvoiceService>();

                    services.AddScoped<ICancelacionPrePedidoService, CancelacionPrePedidoService>();

                    services.AddScoped<IExtraerExpedienteService, ExtraerExpedienteService>();

                    services.AddScoped<IGenerateTokenService, GenerateTokenService>();

                    services.AddScoped<IAgregarUnidadExpedienteService, AgregarUnidadExpedienteService>();

                    //CFDI Services
                    services.AddScoped<ICFDIService, CFDIServices>();

                    // If the Logging:FilePath setting is missing or empty, no file sink is built
                    // and the static Serilog logger keeps its default, which writes nothing.
                    string filePath = hostContext.Configuration["Logging:FilePath"];
                    if (!string.IsNullOrEmpty(filePath))
                    {
                        // Asegúrate de que la ruta termine con una barra
                        string directory = filePath.EndsWith("/") || filePath.EndsWith("\\") ? filePath : filePath + "/";

                        // Configuración de Serilog con rotación diaria y límite de 1 GB por archivo
                        Serilog.Log.Logger = new LoggerConfiguration()
                            .WriteTo.File(
                                path: directory + "WorkerServiceZalletia_log_.txt", // Añade la fecha a cada cambio de archivo
                                rollingInterval: RollingInterval.Day,          // Crear un nuevo archivo cada día
                                fileSizeLimitBytes: 1024 * 1024 * 1024,        // Límite de 1 GB por archivo
                                rollOnFileSizeLimit: false,                    // No crear nuevos archivos al alcanzar el límite de tamaño
                                retainedFileCountLimit: 31                     // Retener archivos de los últimos 31 días
                            )
                            .CreateLogger();
                    }

                })
                .ConfigureLogging((log) =>
                {
                    // Called without a logger argument, this writes through the static Serilog
                    // logger assigned in ConfigureServices above. When no file path was set,
                    // Serilog discards events, but the default console and event providers still
                    // receive them.
                    log.AddSerilog();

                });
        }
    }
}
