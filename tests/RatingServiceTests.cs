/*
 * Tests IRatingService and IRateDetailsService through the registered services. One user's
 * repeated rating updates the same row, and a point of 6 is rejected. Two quick ratings of one
 * object leave one queued summary job, and a later rating produces a new summary. Reads return
 * only the given application's data, and rating lists filter, sort and page.
 */
using GALREVAN.Communication.Business;
using GALREVAN.Communication.DB;
using GALREVAN.Communication.Entities;
using GALREVAN.Framework.Business;
using GALREVAN.RatingService.Apis;
using GALREVAN.RatingService.Business;
using Hangfire;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;

namespace Security.Tests
{
    public class RatingServiceTests
    {
        /// <summary>
        /// New ids for each test instance keep other tests' ratings out of these counts and
        /// averages.
        /// </summary>
        private readonly Guid _applicationId = Guid.NewGuid();
        private readonly Guid _objectId = Guid.NewGuid();

        /// <summary>
        /// Builds the request and caller models so that each test rates with one call; the content
        /// defaults to an empty string.
        /// </summary>
        private static Task<RateDetailEntity> Rate(IRatingService service, Guid applicationId, Guid objectId, Guid userId, int point, string content = "")
        {
            return service.SaveAsync(applicationId, new RateDetailRequestModel { ObjectId = objectId, RatePoint = point, RateContent = content }, new RequestUser { UserId = userId });
        }

        [Fact]
        public async Task SaveAsync_UpdatesTheUsersRatingAndRejectsPointsOutsideOneToFive()
        {
            using var scope = Services.Scope();
            var service = scope.ServiceProvider.GetRequiredService<IRatingService>();
            var userId = Guid.NewGuid();

            var first = await Rate(service, _applicationId, _objectId, userId, 2, "meh");
            // The same user rating the same object again changes the existing rating, so both
            // calls return one Id and only the point of 4 remains.
            var second = await Rate(service, _applicationId, _objectId, userId, 4, "better");

            Assert.Equal(first.Id, second.Id);
            var details = await service.GetAllRatingDetailAsync(_applicationId, new RateDetailQueryModel { ObjectId = _objectId });
            Assert.Equal(4, Assert.Single(details.Content).RatePoint);
            // A point of 6 throws an ArgumentException, and the test checks the exact message
            // text.
            var error = await Assert.ThrowsAsync<ArgumentException>(() => Rate(service, _applicationId, _objectId, userId, 6));
            Assert.Equal("ValidNegativeNumber", error.Message);
        }

        [Fact]
        public async Task SumUpRateDetails_RunsOnceInTheBackgroundAndAgainForALaterRating()
        {
            // The scope is disposed before the jobs are inspected; only the saved rows and the
            // queued jobs remain.
            using (var scope = Services.Scope())
            {
                var service = scope.ServiceProvider.GetRequiredService<IRatingService>();
                // Two users rate the same object before the host starts, so their summary work can
                // only queue.
                await Rate(service, _applicationId, _objectId, Guid.NewGuid(), 4);
                await Rate(service, _applicationId, _objectId, Guid.NewGuid(), 5);
            }
            // JobStorage.Current is the storage Hangfire was configured with, and its monitoring
            // API lists the "default" queue.
            var queued = JobStorage.Current.GetMonitoringApi().EnqueuedJobs("default", 0, int.MaxValue);
            // Exactly one job for this object is queued, although two ratings were saved.
            Assert.Single(queued, job => job.Value.Job.Args.Contains(_objectId));

            // Starting the host starts the Hangfire server, which runs the queued job.
            await Services.Host.StartAsync();
            // The finally block stops the host even when an assertion fails.
            try
            {
                // Counts of 0, 0, 0, 1, 1 and an average of (4 + 5) / 2 = 4.5.
                var summary = await WaitForSummary(2);
                Assert.Equal((0, 0, 0, 1, 1), (summary.NumberOfPoint1, summary.NumberOfPoint2, summary.NumberOfPoint3, summary.NumberOfPoint4, summary.NumberOfPoint5));
                Assert.Equal(4.5, summary.AvgPoint);

                using var scope = Services.Scope();
                // A rating made after the first job has run leads to a new summary, with an
                // average of (4 + 5 + 3) / 3 = 4.
                await Rate(scope.ServiceProvider.GetRequiredService<IRatingService>(), _applicationId, _objectId, Guid.NewGuid(), 3);
                Assert.Equal(4, (await WaitForSummary(3)).AvgPoint);
            }
            finally
            {
                await Services.Host.StopAsync();
            }
        }

        /// <summary>
        /// Polls up to 100 times, 200 ms apart (about 20 seconds), in a new scope each time, until
        /// the summary has exactly the given count; otherwise it throws a TimeoutException.
        /// </summary>
        private async Task<RatingSummaryResponseModel> WaitForSummary(int numberOfRate)
        {
            for (var attempt = 0; attempt < 100; attempt++)
            {
                using var scope = Services.Scope();
                var summary = await scope.ServiceProvider.GetRequiredService<IRatingService>().FindAsync(_applicationId, _objectId);
                // The summary is null until it is first written.
                if (summary?.NumberOfRate == numberOfRate)
                {
                    return summary;
                }
                await Task.Delay(200);
            }
            throw new TimeoutException($"No summary of {numberOfRate} ratings was written.");
        }

        [Fact]
        public async Task FindAsyncAndListAsync_ReadTheSummariesOfTheApplication()
        {
            using var scope = Services.Scope();
            var summaries = scope.ServiceProvider.GetRequiredService<IRateSummaryService>();
            var service = scope.ServiceProvider.GetRequiredService<IRatingService>();
            var otherObjectId = Guid.NewGuid();
            // These summaries are saved directly, with no ratings behind them, so FindAsync must
            // return the stored values: 3 ratings averaging 2.5.
            await summaries.SaveAsync(_applicationId, new RateSummaryEntity { ObjectId = _objectId, NumberOfRate = 3, AvgPoint = 2.5 });
            await summaries.SaveAsync(_applicationId, new RateSummaryEntity { ObjectId = otherObjectId, NumberOfRate = 1 });
            // The same object id in another application, with 7 ratings, must not show up below.
            await summaries.SaveAsync(Guid.NewGuid(), new RateSummaryEntity { ObjectId = otherObjectId, NumberOfRate = 7 });

            var found = await service.FindAsync(_applicationId, _objectId);
            var listed = await service.ListAsync(_applicationId, new[] { _objectId, otherObjectId });

            Assert.Equal((3, 2.5), (found.NumberOfRate, found.AvgPoint));
            // Order() sorts the counts, so the listing order does not matter; the other
            // application's 7 is absent.
            Assert.Equal(new[] { 1, 3 }, listed.Select(x => x.NumberOfRate).Order());
            // An object with no summary gives null.
            Assert.Null(await service.FindAsync(_applicationId, Guid.NewGuid()));
        }

        [Fact]
        public async Task FindAsync_ReadsAUsersRatingAndARatingById()
        {
            using var scope = Services.Scope();
            var service = scope.ServiceProvider.GetRequiredService<IRatingService>();
            var userId = Guid.NewGuid();
            var saved = await Rate(service, _applicationId, _objectId, userId, 3, "fine");
            // A second user's rating of the same object checks that the lookup selects by user.
            await Rate(service, _applicationId, _objectId, Guid.NewGuid(), 1);

            var byUser = await service.FindAsync(_applicationId, _objectId, userId);
            var byId = await scope.ServiceProvider.GetRequiredService<IRateDetailsService>().FindAsync(saved.Id);

            Assert.Equal((saved.Id, 3, "fine"), (byUser.Id, byUser.RatePoint, byUser.RateContent));
            Assert.Equal((userId, 3), (byId!.CreatedByUserId, byId.RatePoint));
        }

        [Fact]
        public async Task GetAllRatingDetailAsync_FiltersSortsAndPages()
        {
            using var scope = Services.Scope();
            var details = scope.ServiceProvider.GetRequiredService<IRateDetailsService>();
            var service = scope.ServiceProvider.GetRequiredService<IRatingService>();
            var (user1, user2, object2, object3) = (Guid.NewGuid(), Guid.NewGuid(), Guid.NewGuid(), Guid.NewGuid());
            // user1 rates _objectId and object2, and user2 rates _objectId and object3; a fifth
            // rating, also containing "fast", belongs to another application.
            await details.SaveAsync(_applicationId, user1, new RateDetailEntity { ObjectId = _objectId, RatePoint = 5, RateContent = "fast delivery" });
            await details.SaveAsync(_applicationId, user2, new RateDetailEntity { ObjectId = _objectId, RatePoint = 3, RateContent = "slow support" });
            await details.SaveAsync(_applicationId, user1, new RateDetailEntity { ObjectId = object2, RatePoint = 4, RateContent = "fast answer" });
            var old = await details.SaveAsync(_applicationId, user2, new RateDetailEntity { ObjectId = object3, RatePoint = 1, RateContent = "broken" });
            await details.SaveAsync(Guid.NewGuid(), user1, new RateDetailEntity { ObjectId = _objectId, RatePoint = 2, RateContent = "fast" });
            // Backdates object3's rating by three hours for the Hour filter.
            await scope.ServiceProvider.GetRequiredService<CommunicationDbContext>().Database
                .ExecuteSqlAsync($"UPDATE RateDetails SET LastModifiedOnDate = {DateTime.Now.AddHours(-3)} WHERE Id = {old.Id}");

            async Task<int[]> Points(RateDetailQueryModel query) =>
                (await service.GetAllRatingDetailAsync(_applicationId, query)).Content.Select(x => x.RatePoint).ToArray();

            Assert.Equal(new[] { 5, 4 }, await Points(new RateDetailQueryModel { UserId = user1, Sort = "-RatePoint" }));
            // The other application's point of 2 on the same object is excluded.
            Assert.Equal(new[] { 3, 5 }, await Points(new RateDetailQueryModel { ObjectId = _objectId, Sort = "RatePoint" }));
            Assert.Equal(new[] { 1, 4 }, await Points(new RateDetailQueryModel { ObjectIds = new() { object2, object3 }, Sort = "RatePoint" }));
            // Hour = 1 drops the backdated rating of 1.
            Assert.Equal(new[] { 3, 4, 5 }, await Points(new RateDetailQueryModel { Hour = 1, Sort = "RatePoint" }));
            // "fast" matches the ratings of 5 and 4 and "broken" matches the 1; the other
            // application's "fast" is left out.
            Assert.Equal(new[] { 1, 4, 5 }, await Points(new RateDetailQueryModel { ListTextSearch = new() { "fast", "broken" }, Sort = "RatePoint" }));
            // Without Sort, the backdated rating of 1 comes after the 4.
            Assert.Equal(new[] { 4, 1 }, await Points(new RateDetailQueryModel { ObjectIds = new() { object2, object3 } }));

            // Four ratings sorted 5, 4, 3, 1 in pages of three, so page 2 holds only the 1, and
            // TotalPages = ceil(4 / 3) = 2.
            var page = await service.GetAllRatingDetailAsync(_applicationId, new RateDetailQueryModel { Sort = "-RatePoint", PageSize = 3, CurrentPage = 2 });
            Assert.Equal((4, 2, 1), (page.TotalRecords, page.TotalPages, page.NumberOfRecords));
            Assert.Equal(1, Assert.Single(page.Content).RatePoint);
        }

        [Fact]
        public async Task DeleteAsync_RemovesARatingByIdOrByUserAndRejectsAMissingOne()
        {
            using var scope = Services.Scope();
            var details = scope.ServiceProvider.GetRequiredService<IRateDetailsService>();
            var userId = Guid.NewGuid();
            // This rating is removed by Id, and the next one by application, object and user.
            var byId = await details.SaveAsync(_applicationId, Guid.NewGuid(), new RateDetailEntity { ObjectId = _objectId, RatePoint = 2 });
            await details.SaveAsync(_applicationId, userId, new RateDetailEntity { ObjectId = _objectId, RatePoint = 5 });

            await details.DeleteAsync(byId.Id);
            await details.DeleteAsync(_applicationId, _objectId, userId);

            // An empty query lists every rating of the application, here none.
            Assert.Empty((await details.GetAllAsync(_applicationId, new RateDetailQueryModel())).Content);
            // Repeating either delete throws an ArgumentException with the text
            // "RateDetailNotFound".
            Assert.Equal("RateDetailNotFound", (await Assert.ThrowsAsync<ArgumentException>(() => details.DeleteAsync(byId.Id))).Message);
            Assert.Equal("RateDetailNotFound", (await Assert.ThrowsAsync<ArgumentException>(() => details.DeleteAsync(_applicationId, _objectId, userId))).Message);
        }
    }
}
