/*
 * Builds one shared test host with the communication database context, Hangfire on in-memory
 * storage and the rating service components, and hands out dependency injection scopes from it.
 */
using GALREVAN.Communication.Business;
using GALREVAN.Communication.DB;
using Hangfire;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Security.Tests
{
    // The library joined as a caller joins it, on the MariaDB server that scripts/mariadb.sh starts.
    // The Hangfire server runs only while a test starts the host.
    public static class Services
    {
        /// <summary>
        /// Built once, on first use of this class, and not started here.
        /// </summary>
        public static readonly IHost Host = Build();

        private static IHost Build()
        {
            var builder = Microsoft.Extensions.Hosting.Host.CreateApplicationBuilder();
            builder.Logging.ClearProviders();
            // A configured connection string wins; otherwise the local server on port 3307 is
            // used.
            var connectionString = builder.Configuration.GetConnectionString("Communication")
                ?? "Server=127.0.0.1;Port=3307;Database=rating;User=rating;Password=rating";
            // AutoDetect connects to the server to read its version, so creating a context fails
            // when the server is down.
            builder.Services.AddDbContext<CommunicationDbContext>(options => options.UseMySql(connectionString, ServerVersion.AutoDetect(connectionString)));
            builder.Services.AddHangfire(configuration => configuration.UseInMemoryStorage());
            builder.Services.AddHangfireServer();
            builder.Services.RegisterRatingServiceComponents(builder.Configuration);
            var host = builder.Build();
            // The storage is created here, before any test runs; the returned instance is
            // discarded.
            host.Services.GetRequiredService<JobStorage>();
            return host;
        }

        /// <summary>
        /// The caller disposes the scope, which ends scoped services such as the database context.
        /// </summary>
        public static IServiceScope Scope() => Host.Services.CreateScope();
    }
}
