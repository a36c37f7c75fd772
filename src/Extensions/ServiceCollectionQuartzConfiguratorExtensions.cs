using Microsoft.Extensions.Configuration;
using Quartz;
using Quartz.Impl;

namespace WorkerServiceZalleTia.Extensions
{
    public static class ServiceCollectionQuartzConfiguratorExtensions
    {
        /// <summary>
        /// Registers T only when "ConfiguradorTiempo:{T's type name}" holds a cron string;
        /// otherwise the job never runs.
        /// </summary>
        public static void AddJobAndTrigger<T>(this IServiceCollectionQuartzConfigurator quartz, IConfiguration config)
            where T : IJob
        {
            JobKey jobKey;
            
            // job name = type name
            string jobName = typeof(T).Name;

            // Read the Cron schedule for this job
            string cronSchedule = config[$"ConfiguradorTiempo:{jobName}"];

            // If schedule string is not null...
            if (!string.IsNullOrEmpty(cronSchedule))
            {
                // The job key is the type name and the trigger is "{name}-trigger", so two types
                // with the same name would collide.
                jobKey = new JobKey(typeof(T).Name);
                // Add job with its opts...
                quartz.AddJob<T>(opts => opts.WithIdentity(jobKey));

                // and its trigger
                quartz.AddTrigger(opts => opts
                    .ForJob(jobKey)
                    .WithIdentity($"{jobName}-trigger")
                    .WithCronSchedule(cronSchedule));
            }
        }
    }
}
