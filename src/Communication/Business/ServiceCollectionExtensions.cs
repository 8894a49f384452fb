/*
 * Registers the rating components with scoped lifetime, after the cache components built from
 * configuration. These are the detail and summary repositories with their services, the
 * RatingService behind IRatingService, and the ETLRatting repository and service pair.
 */
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using GALREVAN.Framework.Cache.Integrations;
using GALREVAN.RatingService.Business;

namespace GALREVAN.Communication.Business
{
    public static class ServiceCollectionExtensions
    {
        public static IServiceCollection RegisterRatingServiceComponents(this IServiceCollection services, IConfiguration configuration)
        {
            services.RegisterCacheComponents(configuration);

            // Repository

            services.AddScoped<IRateDetailsRepository, RateDetailsRepository>()
                .AddScoped<IRateDetailsService, RateDetailsService>();
            services.AddScoped<IRateSummaryRepository, RateSummaryRepository>()
                .AddScoped<IRateSummaryService, RateSummaryService>();

            // Scoped, so each scope gets its own RatingService, which shares that scope's
            // repositories.
            services.AddScoped<IRatingService, RatingService>();
            services.AddScoped<IETLRattingRepository, ETLRattingRepository>()
                .AddScoped<IETLRattingService, ETLRattingService>();

            return services;
        }
    }
}
