/*
 * Starts a generic host with a MySQL-backed CommunicationDbContext, an in-process Hangfire server
 * on in-memory storage and the rating components, then saves two ratings of a fresh object through
 * IRatingService. Saving does not write the summary, so the program polls FindAsync in a new scope
 * every 500 ms, up to 60 times (about 30 seconds), until the summary counts two ratings. It then
 * prints the counts and the average and exits with 0. Otherwise it reports the timeout and exits
 * with 1, stopping the host on both paths.
 */
using GALREVAN.Communication.Business;
using GALREVAN.Communication.DB;
using GALREVAN.Framework.Business;
using GALREVAN.RatingService.Apis;
using GALREVAN.RatingService.Business;
using Hangfire;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;

// Rates one object by two users and prints the summary that the Hangfire job writes.
var builder = Host.CreateApplicationBuilder(args);
// Hides Entity Framework Core messages below Warning, such as the per-command SQL logs, so the
// printed summary stays readable.
builder.Logging.AddFilter("Microsoft.EntityFrameworkCore", LogLevel.Warning);
var connectionString = builder.Configuration.GetConnectionString("Communication")
    ?? "Server=127.0.0.1;Port=3307;Database=rating;User=rating;Password=rating";
// ServerVersion.AutoDetect connects to the server to read its version, so the database must be
// reachable when this line runs.
builder.Services.AddDbContext<CommunicationDbContext>(options => options.UseMySql(connectionString, ServerVersion.AutoDetect(connectionString)));
// In-memory storage keeps queued jobs only for the life of this process.
builder.Services.AddHangfire(configuration => configuration.UseInMemoryStorage());
builder.Services.AddHangfireServer();
builder.Services.RegisterRatingServiceComponents(builder.Configuration);

using var host = builder.Build();
// Starting the host starts the Hangfire server, so queued jobs run while the polling loop below
// waits.
await host.StartAsync();

// New ids on each run keep earlier runs' ratings out of this object's count.
var applicationId = Guid.NewGuid();
var objectId = Guid.NewGuid();
using (var scope = host.Services.CreateScope())
{
    var ratingService = scope.ServiceProvider.GetRequiredService<IRatingService>();
    // Two different user ids make two separate ratings, so the expected average is (5 + 4) / 2 =
    // 4.5.
    await ratingService.SaveAsync(applicationId, new RateDetailRequestModel { ObjectId = objectId, RatePoint = 5, RateContent = "Great" }, new RequestUser { UserId = Guid.NewGuid() });
    await ratingService.SaveAsync(applicationId, new RateDetailRequestModel { ObjectId = objectId, RatePoint = 4, RateContent = "Good" }, new RequestUser { UserId = Guid.NewGuid() });
}

for (var attempt = 0; attempt < 60; attempt++)
{
    using var scope = host.Services.CreateScope();
    var summary = await scope.ServiceProvider.GetRequiredService<IRatingService>().FindAsync(applicationId, objectId);
    // The summary is null until it is first written, and the loop waits for exactly 2 ratings.
    if (summary?.NumberOfRate == 2)
    {
        Console.WriteLine($"Object {objectId}: {summary.NumberOfRate} ratings, average {summary.AvgPoint}, "
            + $"points 1-5: {summary.NumberOfPoint1} {summary.NumberOfPoint2} {summary.NumberOfPoint3} {summary.NumberOfPoint4} {summary.NumberOfPoint5}");
        await host.StopAsync();
        return 0;
    }
    await Task.Delay(500);
}
Console.Error.WriteLine("The summary was not written in time.");
await host.StopAsync();
return 1;
