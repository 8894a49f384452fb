using GALREVAN.Communication.DB;
using GALREVAN.Communication.Entities;
using GALREVAN.Framework.Common;
namespace GALREVAN.Communication.Business
{
    public class RateSummaryService : IRateSummaryService
    {
        private readonly IRateSummaryRepository _rateSumaryEntityRepository;
        private readonly IRateDetailsRepository _rateDetailsRepository;
        public RateSummaryService(IRateSummaryRepository rateSumaryEntityRepository, IRateDetailsRepository rateDetailsRepository)
        {
            _rateSumaryEntityRepository = rateSumaryEntityRepository;
            _rateDetailsRepository = rateDetailsRepository;
        }

        public virtual async Task<RateSummaryEntity> DeleteAsync(Guid id)
        {
            return await _rateSumaryEntityRepository.DeleteAsync(id);
        }

        public virtual async Task<RateSummaryEntity> FindAsync(Guid id)
        {
            return await _rateSumaryEntityRepository.FindAsync(id);
        }

        public virtual async Task<RateSummaryEntity> FindByObjectIdAsync(Guid applicationId, Guid objectId)
        {
            return await _rateSumaryEntityRepository.FindByObjectIdAsync(applicationId, objectId);
        }


        public virtual async Task<Pagination<RateSummaryEntity>> GetPagedAsync(Guid applicationId, RateSummaryQueryModel queryModel)
        {
            return await _rateSumaryEntityRepository.GetPagedAsync(applicationId, queryModel);
        }

        public virtual async Task<RateSummaryEntity> SaveAsync(Guid applicationId, RateSummaryEntity rateSummaryEntity)
        {
            return await _rateSumaryEntityRepository.SaveAsync(applicationId, rateSummaryEntity);
        }
    }
}
