/*
 * Declares operations for reading and saving ratings, each scoped by an application id, which
 * return either summaries per object or details per actor.
 */
using GALREVAN.Framework.Common;
using GALREVAN.RatingService.Apis;
using GALREVAN.RatingService.Models;

namespace GALREVAN.Communication.Business;

public interface IRatingService
{
    Task<RatingSummaryResponseModel> FindAsync(Guid applicationId, Guid objectId);
    /// <summary>
    /// This overload adds an actor id and returns a detail model rather than a summary.
    /// </summary>
    Task<RatingDetailResponseModel> FindAsync(Guid applicationId, Guid objectId, Guid actorId);
    Task<IEnumerable<RatingSummaryResponseModel>> ListAsync(Guid applicationId, IEnumerable<Guid> objectIds);
    Task<Pagination<RatingDetailResponseModel>> GetAllRatingDetailAsync(Guid applicationId, RateDetailQueryModel queryModel);
    /// <summary>
    /// The acting user is passed separately from the request model.
    /// </summary>
    Task<RatingDetailResponseModel> SaveAsync(Guid applicationId, RateRequestModel rateSummaryEntity, Framework.Business.RequestUser actor);
}
