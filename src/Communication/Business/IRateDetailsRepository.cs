/*
 * Contracts for storing, querying and deleting single ratings within an application: a repository,
 * and a service with a narrower surface. Both SaveAsync methods take the actor id, but in
 * different positions, and every id is a Guid, so swapped arguments still compile.
 */
using Microsoft.EntityFrameworkCore;
using GALREVAN.Communication.DB;
using GALREVAN.Communication.Entities;
using GALREVAN.Framework.Common;
using LinqKit;

namespace GALREVAN.Communication.Business
{

    public interface IRateDetailsRepository
    {
        /// <summary>
        /// Tests expect exactly this text as the ArgumentException message when a rating to delete
        /// is missing.
        /// </summary>
        public const string Message_NotFound = "RateDetailNotFound";

        Task<RateDetailEntity> SaveAsync(Guid applicationId, RateDetailEntity rateDetailEntity, Guid actorId);

        Task<Pagination<RateDetailEntity>> GetAllAsync(Guid applicationId, RateDetailQueryModel queryModel);

        Task<IEnumerable<RateDetailEntity>> ListAsync(Guid applicationId, IEnumerable<Guid> objectIds);

        Task<RateDetailEntity?> FindAsync(Guid id);

        /// <summary>
        /// Looks up one actor's rating of one object; the nullable result allows for there being
        /// none.
        /// </summary>
        Task<RateDetailEntity?> FindAsync(Guid applicationId, Guid objectId, Guid actorId);

        Task<RateDetailEntity> DeleteAsync(Guid id);

        Task<RateDetailEntity> DeleteAsync(Guid applicationId, Guid objectId, Guid actorId);
    }

    public interface IRateDetailsService
    {
        Task<RateDetailEntity> SaveAsync(Guid applicationId, Guid actorId, RateDetailEntity rateDetailEntity);

        Task<Pagination<RateDetailEntity>> GetAllAsync(Guid applicationId, RateDetailQueryModel queryModel);

        Task<RateDetailEntity?> FindAsync(Guid id);

        Task<RateDetailEntity> DeleteAsync(Guid id);

        Task<RateDetailEntity> DeleteAsync(Guid applicationId, Guid objectId, Guid actorId);
    }
}
