/*
 * Entity Framework Core context for rating details, per-object rating summaries and per-object
 * category statistics. Program registers it with AddDbContext, so each scope gets its own
 * instance.
 */
using Microsoft.EntityFrameworkCore;
using GALREVAN.Communication.Entities;

namespace GALREVAN.Communication.DB
{
    public class CommunicationDbContext : DbContext
    {
        public CommunicationDbContext(DbContextOptions<CommunicationDbContext> options) : base(options)
        {
        }

        public DbSet<RateDetailEntity> RateDetails { get; set; }

        public DbSet<RateSummaryEntity> RateSummary { get; set; }

        public DbSet<ETLRattingEntity> ETLRattingEntity { get; set; }
    }
}
