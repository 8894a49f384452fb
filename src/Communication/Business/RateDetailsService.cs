/*
 * Passes rating-detail operations straight to IRateDetailsRepository with no logic of its own, so
 * lookups, paging defaults and not-found exceptions all come from the repository.
 */
using GALREVAN.Communication.DB; 
using GALREVAN.Communication.Entities;
using GALREVAN.Framework.Common;
namespace GALREVAN.Communication.Business
{
    public class RateDetailsService : IRateDetailsService
    {
        private readonly IRateDetailsRepository _repository;
        public RateDetailsService(IRateDetailsRepository repository)
        {
            _repository = repository;
        }

        public virtual async Task<RateDetailEntity> DeleteAsync(Guid id)
        {
            return await _repository.DeleteAsync(id);
        }

        public virtual async Task<RateDetailEntity> DeleteAsync(Guid applicationId, Guid objectId, Guid actorId)
        {
            return await _repository.DeleteAsync(applicationId, objectId, actorId);
        }

        public virtual async Task<RateDetailEntity> FindAsync(Guid id)
        {
            return await _repository.FindAsync(id);
        }

        public virtual async Task<Pagination<RateDetailEntity>> GetAllAsync(Guid applicationId, RateDetailQueryModel queryModel)
        {
            return await _repository.GetAllAsync(applicationId, queryModel);
        }

        public Task<RateDetailEntity> SaveAsync(Guid applicationId, Guid actorId, RateDetailEntity rateDetailEntity)
        {
            // The argument order differs from the repository, where actorId comes last rather than
            // second, and the repository task is returned without being awaited here.
            return _repository.SaveAsync(applicationId,rateDetailEntity, actorId);
        }
    }
}
