/*
 * Exposes rating-summary operations by forwarding each call unchanged to IRateSummaryRepository.
 * Not-found exceptions, paging defaults and the insert-or-update choice are therefore all decided
 * in the repository. A rate-details repository is also injected and stored next to it.
 */
using GALREVAN.Communication.DB;
using GALREVAN.Communication.Entities;
using GALREVAN.Framework.Common;
namespace GALREVAN.Communication.Business
{
    public class RateSummaryService : IRateSummaryService
    {
        private readonly IRateSummaryRepository _rateSummaryRepository;
        private readonly IRateDetailsRepository _rateDetailsRepository;
        public RateSummaryService(IRateSummaryRepository rateSummaryRepository, IRateDetailsRepository rateDetailsRepository)
        {
            _rateSummaryRepository = rateSummaryRepository;
            _rateDetailsRepository = rateDetailsRepository;
        }

        public virtual async Task<RateSummaryEntity> DeleteAsync(Guid id)
        {
            return await _rateSummaryRepository.DeleteAsync(id);
        }

        public virtual async Task<RateSummaryEntity> FindAsync(Guid id)
        {
            return await _rateSummaryRepository.FindAsync(id);
        }

        public virtual async Task<RateSummaryEntity> FindByObjectIdAsync(Guid applicationId, Guid objectId)
        {
            // Returns null when the object has no summary in the application, because the
            // repository uses FirstOrDefault.
            return await _rateSummaryRepository.FindByObjectIdAsync(applicationId, objectId);
        }


        public virtual async Task<Pagination<RateSummaryEntity>> GetPagedAsync(Guid applicationId, RateSummaryQueryModel queryModel)
        {
            return await _rateSummaryRepository.GetPagedAsync(applicationId, queryModel);
        }

        public virtual async Task<RateSummaryEntity> SaveAsync(Guid applicationId, RateSummaryEntity rateSummaryEntity)
        {
            // Id handling follows the repository, where an empty Id becomes a new row and the
            // returned entity is the same instance that was passed in.
            return await _rateSummaryRepository.SaveAsync(applicationId, rateSummaryEntity);
        }
    }
}
