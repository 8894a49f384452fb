/*
 * Declares the rating operations callers use: summary and per-actor detail lookups keyed by
 * application and object, batch summaries, paged detail queries, and saving an actor's rating.
 */
using GALREVAN.Communication.Business;
using GALREVAN.Communication.Entities;
using GALREVAN.Framework.Business;
using GALREVAN.Framework.Common;
using GALREVAN.RatingService.Apis;
using GALREVAN.RatingService.Models;

namespace GALREVAN.RatingService.Business
{
    public interface IRatingService
    {
        Task<RatingSummaryResponseModel> FindAsync(Guid applicationId, Guid objectId);

        /// <summary>
        /// The actorId overload picks out one actor's detail rather than the object's summary.
        /// </summary>
        Task<RatingDetailResponseModel> FindAsync(Guid applicationId, Guid objectId, Guid actorId);

        Task<IEnumerable<RatingSummaryResponseModel>> ListAsync(Guid applicationId, IEnumerable<Guid> objectIds);

        Task<Pagination<RateDetailEntity>> GetAllRatingDetailAsync(Guid applicationId, RateDetailQueryModel queryModel);

        Task<RateDetailEntity> SaveAsync(Guid applicationId, RateDetailRequestModel detailRequestModel, RequestUser actor);
    }
}
