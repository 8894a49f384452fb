/*
 * Serves ratings for objects within an application, reading per-actor rating details and
 * per-object summaries from two repositories and mapping the entities to response models. Saving a
 * detail enqueues a Hangfire job that recounts every detail for the object and writes a new
 * summary. Summaries therefore lag behind saves until that job runs.
 */
using Hangfire;
using GALREVAN.Communication.Entities;
using GALREVAN.Framework.Business;
using GALREVAN.Framework.Common;
using GALREVAN.Framework.Hangfire;
using GALREVAN.RatingService.Apis;
using GALREVAN.RatingService.Business;
using GALREVAN.RatingService.Models;

namespace GALREVAN.Communication.Business
{
    public class RatingService : IRatingService
    {
        private readonly IRateDetailsRepository _rateDetailsRepository;
        private readonly IRateSummaryRepository _rateSummaryRepository;

        public RatingService(IRateDetailsRepository rateDetailsRepository, IRateSummaryRepository rateSummaryRepository)
        {
            _rateDetailsRepository = rateDetailsRepository;
            _rateSummaryRepository = rateSummaryRepository;
        }

        public virtual async Task<RatingSummaryResponseModel> FindAsync(Guid applicationId, Guid objectId)
        {
            var result = await _rateSummaryRepository.FindByObjectIdAsync(applicationId, objectId);

            return result.AutoMap<RateSummaryEntity, RatingSummaryResponseModel>();
        }


        public virtual async Task<RatingDetailResponseModel> FindAsync(Guid applicationId, Guid objectId, Guid actorId)
        {
            var result = await _rateDetailsRepository.FindAsync(applicationId, objectId, actorId);

            return result.AutoMap<RateDetailEntity, RatingDetailResponseModel>();
        }

        public virtual async Task<Pagination<RateDetailEntity>> GetAllRatingDetailAsync(Guid applicationId, RateDetailQueryModel queryModel)
        {
            var result = await _rateDetailsRepository.GetAllAsync(applicationId, queryModel);

            // Copies the repository's paging fields into a new Pagination, so the caller gets the
            // same page and totals.
            return new Pagination<RateDetailEntity>
            {
                CurrentPage = result.CurrentPage,
                PageSize = result.PageSize,
                TotalPages = result.TotalPages,
                TotalRecords = result.TotalRecords,
                NumberOfRecords = result.NumberOfRecords,
                Content = result.Content
            };
        }

        public virtual async Task<IEnumerable<RatingSummaryResponseModel>> ListAsync(Guid applicationId, IEnumerable<Guid> objectIds)
        {
            var result = await _rateSummaryRepository.ListAsync(applicationId, objectIds);

            return result.ToList().AutoMap<RateSummaryEntity, RatingSummaryResponseModel>();
        }

        public virtual async Task<RateDetailEntity> SaveAsync(Guid applicationId, RateDetailRequestModel detailRequestModel, RequestUser actor)
        {
            var detailEntity = detailRequestModel.AutoMap<RateDetailRequestModel, RateDetailEntity>();
            // The point must lie in (0, 5]: 0 or 6 is rejected before any lookup, while 1 through
            // 5 pass.
            if (detailRequestModel.RatePoint <= 0 || detailRequestModel.RatePoint > 5) throw new ArgumentException("ValidNegativeNumber");

            // A detail already stored for this object and actor lends its Id, so the save carries
            // that record's Id rather than a new one.
            var exists = await _rateDetailsRepository.FindAsync(applicationId, detailEntity.ObjectId, actor.UserId);
            if (exists != null)
            {
                detailEntity.Id = exists.Id;
            }

            var result = await _rateDetailsRepository.SaveAsync(applicationId, detailEntity, actor.UserId);
            // Hangfire stores the method and its arguments rather than this instance, so the
            // recount later runs on a RatingService that Hangfire resolves itself. An empty
            // ObjectId on the saved result skips the recount.
            if (result.ObjectId != Guid.Empty)
            {
                BackgroundJob.Enqueue(()=> SumUpRateDetails(applicationId, detailRequestModel.ObjectId!.Value));
            }
            return result;
        }

        [DisableMultipleQueuedItemsFilter]
        public virtual async Task SumUpRateDetails(Guid applicationId, Guid objectId)
        {
            // Loads the object's details as a single page of up to 99999 entries.
            var queryModel = new RateDetailQueryModel()
            {
                ObjectId = objectId,
                PageSize = 99999,
            };
            var rateDetails = (await _rateDetailsRepository.GetAllAsync(applicationId, queryModel)).Content;

            // Id is set to the object's Id, giving one summary per object. Example: points 5, 4, 4
            // give NumberOfRate 3, NumberOfPoint4 2, NumberOfPoint5 1 and AvgPoint 13/3, about
            // 4.33; the cast to double keeps the fraction.
            var summaryEntityToSave = new RateSummaryEntity()
            {
                ApplicationId = applicationId,
                Id = objectId,
                ObjectId = objectId,
                NumberOfRate = rateDetails.Count(),
                NumberOfPoint1 = rateDetails.Count(x => x.RatePoint == 1),
                NumberOfPoint2 = rateDetails.Count(x => x.RatePoint == 2),
                NumberOfPoint3 = rateDetails.Count(x => x.RatePoint == 3),
                NumberOfPoint4 = rateDetails.Count(x => x.RatePoint == 4),
                NumberOfPoint5 = rateDetails.Count(x => x.RatePoint == 5),
                AvgPoint = (double)rateDetails.Sum(x => x.RatePoint) / rateDetails.Count(),
            };

            await _rateSummaryRepository.SaveAsync(applicationId, summaryEntityToSave);
        }
    }
}
