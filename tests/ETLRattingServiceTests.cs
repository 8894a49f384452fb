/*
 * Tests the category statistics built from ratings. Seed inserts two categories and three feedback
 * rows with raw SQL, then rates two of the feedback rows through IRateDetailsService.
 * UpdateAllAsync must return one row per rated feedback with its category and per-point counts,
 * and must add no rows when run again. Once the ratings are gone it must return nothing, while the
 * earlier rows stay listed. ListAllAsync is checked with no filter, with a category type and with
 * an object id list.
 */
using GALREVAN.Communication.Business;
using GALREVAN.Communication.DB;
using GALREVAN.Communication.Entities;
using GALREVAN.RatingService.Business;
using GALREVAN.RatingService.Models;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;

namespace Security.Tests
{
    public class ETLRattingServiceTests
    {
        /// <summary>
        /// New ids for each test instance keep other tests' rows out of these counts.
        /// </summary>
        private readonly Guid _applicationId = Guid.NewGuid();
        private readonly Guid _complaint = Guid.NewGuid();
        private readonly Guid _praise = Guid.NewGuid();
        private readonly Guid _quality = Guid.NewGuid();

        // Feedback in two categories, two of them rated: the complaint 5 and 3, the praise 4.
        private async Task<IServiceScope> Seed()
        {
            // The caller owns and disposes the returned scope, and with it the DbContext.
            var scope = Services.Scope();
            var database = scope.ServiceProvider.GetRequiredService<CommunicationDbContext>().Database;
            var speed = Guid.NewGuid();
            // The interpolated values become SQL parameters rather than text.
            await database.ExecuteSqlAsync($"INSERT INTO FeedbackCategory (Id, Name, CategoryType) VALUES ({_quality}, 'Quality', 'Product'), ({speed}, 'Speed', 'Service')");
            // The third feedback row gets no rating, so it must not appear in any result.
            await database.ExecuteSqlAsync($"INSERT INTO Feedback (Id, ApplicationId, FeedbackType, FeedbackCategoryId) VALUES ({_complaint}, {_applicationId}, 'Complaint', {_quality}), ({_praise}, {_applicationId}, 'Praise', {speed}), ({Guid.NewGuid()}, {_applicationId}, 'Praise', {speed})");
            var details = scope.ServiceProvider.GetRequiredService<IRateDetailsService>();
            await details.SaveAsync(_applicationId, Guid.NewGuid(), new RateDetailEntity { ObjectId = _complaint, RatePoint = 5 });
            await details.SaveAsync(_applicationId, Guid.NewGuid(), new RateDetailEntity { ObjectId = _complaint, RatePoint = 3 });
            await details.SaveAsync(_applicationId, Guid.NewGuid(), new RateDetailEntity { ObjectId = _praise, RatePoint = 4 });
            return scope;
        }

        [Fact]
        public async Task UpdateAllAsync_ReplacesTheStatisticsOfRatedFeedback()
        {
            using var scope = await Seed();
            var service = scope.ServiceProvider.GetRequiredService<IETLRattingService>();

            // Ordering by type puts "Complaint" before "Praise" for the indexed checks below.
            var rows = (await service.UpdateAllAsync(_applicationId)).OrderBy(x => x.ObjectType).ToList();
            // The second run's result is ignored; the listed count of 2 below shows that it added
            // no rows.
            await service.UpdateAllAsync(_applicationId);

            Assert.Equal(2, rows.Count);
            var complaint = rows[0];
            Assert.Equal((_complaint, "Complaint", _quality, "Quality", "Product"), (complaint.ObjectId, complaint.ObjectType, complaint.CategoryId, complaint.CategoryName, complaint.CategoryType));
            // Ratings of 5 and 3 give two ratings, with NumberOfPoint3 and NumberOfPoint5 each at
            // 1.
            Assert.Equal((2, 0, 0, 1, 0, 1), (complaint.NumberOfRate, complaint.NumberOfPoint1, complaint.NumberOfPoint2, complaint.NumberOfPoint3, complaint.NumberOfPoint4, complaint.NumberOfPoint5));
            Assert.Equal((1, 1), (rows[1].NumberOfRate, rows[1].NumberOfPoint4));
            Assert.Equal(2, (await service.ListAllAsync(_applicationId, new ETLRattingQueryModel())).Count());

            await scope.ServiceProvider.GetRequiredService<CommunicationDbContext>().Database
                .ExecuteSqlAsync($"DELETE FROM RateDetails WHERE ApplicationId = {_applicationId}");
            // With no ratings left, the update returns an empty list.
            Assert.Empty(await service.UpdateAllAsync(_applicationId));
            // The two rows written by the earlier update are still listed.
            Assert.Equal(2, (await service.ListAllAsync(_applicationId, new ETLRattingQueryModel())).Count());
        }

        [Fact]
        public async Task ListAllAsync_FiltersByCategoryTypeAndObjectIds()
        {
            using var scope = await Seed();
            var service = scope.ServiceProvider.GetRequiredService<IETLRattingService>();
            // Statistics exist only after an update, so it runs before any listing.
            await service.UpdateAllAsync(_applicationId);

            Assert.Equal(2, (await service.ListAllAsync(_applicationId, new ETLRattingQueryModel())).Count());
            // Only the "Speed" category has the type "Service", and of its feedback only the
            // praise was rated.
            Assert.Equal(_praise, Assert.Single(await service.ListAllAsync(_applicationId, new ETLRattingQueryModel { CategoryType = "Service" })).ObjectId);
            Assert.Equal(_complaint, Assert.Single(await service.ListAllAsync(_applicationId, new ETLRattingQueryModel { ObjectIds = new() { _complaint } })).ObjectId);
        }
    }
}
