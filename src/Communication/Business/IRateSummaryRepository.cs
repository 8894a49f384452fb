/*
 * Contracts for the stored per-object rating summaries of an application, split into a repository
 * and a service with matching methods. FindByObjectIdAsync and ListAsync look summaries up by the
 * rated object's id rather than by the summary's own id.
 */
using Microsoft.EntityFrameworkCore;
using GALREVAN.Communication.DB;
using GALREVAN.Communication.Entities;
using GALREVAN.Framework.Common;
using LinqKit;

namespace GALREVAN.Communication.Business
{

    public interface IRateSummaryRepository
    {
        /// <summary>
        /// Tests compare this exact text with the ArgumentException message raised when deleting a
        /// missing summary.
        /// </summary>
        public const string Message_NotFound = "RateSumaryNotFound";

        Task<RateSummaryEntity> SaveAsync(Guid applicationId, RateSummaryEntity rateSummaryEntity);

        Task<Pagination<RateSummaryEntity>> GetPagedAsync(Guid applicationId, RateSummaryQueryModel queryModel);

        Task<RateSummaryEntity?> FindAsync(Guid id);

        Task<RateSummaryEntity> DeleteAsync(Guid id);

        Task<RateSummaryEntity?> FindByObjectIdAsync(Guid applicationId, Guid objectId);

        Task<IEnumerable<RateSummaryEntity>> ListAsync(Guid applicationId, IEnumerable<Guid> objectIds);
    }

    public interface IRateSummaryService
    {
        Task<RateSummaryEntity> SaveAsync(Guid applicationId, RateSummaryEntity rateSummaryEntity);

        Task<Pagination<RateSummaryEntity>> GetPagedAsync(Guid applicationId, RateSummaryQueryModel queryModel);

        Task<RateSummaryEntity> FindAsync(Guid id);

        Task<RateSummaryEntity> DeleteAsync(Guid id);

        Task<RateSummaryEntity?> FindByObjectIdAsync(Guid applicationId, Guid objectId);
    }
}
