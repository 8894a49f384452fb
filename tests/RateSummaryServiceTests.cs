/*
 * Exercises IRateSummaryService end to end. It saves three summaries, then updates one by Id from
 * a new scope. It then checks lookup by id and by object, sorting, text search, paging, the
 * default order and deletion. Each step uses its own scope, so reads and writes go through fresh
 * DbContext instances.
 */
using GALREVAN.Communication.Business;
using GALREVAN.Communication.Entities;
using Microsoft.Extensions.DependencyInjection;

namespace Security.Tests
{
    public class RateSummaryServiceTests
    {
        private readonly Guid _applicationId = Guid.NewGuid();

        [Fact]
        public async Task RateSummaryService_SavesFindsPagesAndDeletesSummaries()
        {
            // Declared outside the scopes so that the saved chair's Id and ObjectId reach the
            // later scopes.
            RateSummaryEntity chair;
            using (var scope = Services.Scope())
            {
                var summaries = scope.ServiceProvider.GetRequiredService<IRateSummaryService>();
                chair = await summaries.SaveAsync(_applicationId, new RateSummaryEntity { ObjectId = Guid.NewGuid(), ObjectType = "Product", ObjectDescription = "Red chair", NumberOfRate = 2 });
                // The backdated LastModifiedOnDate values set the default order that is checked
                // later.
                await summaries.SaveAsync(_applicationId, new RateSummaryEntity { ObjectId = Guid.NewGuid(), ObjectType = "Service", ObjectDescription = "Cleaning", NumberOfRate = 5, LastModifiedOnDate = DateTime.Now.AddHours(-2) });
                await summaries.SaveAsync(_applicationId, new RateSummaryEntity { ObjectId = Guid.NewGuid(), ObjectType = "Product", ObjectDescription = "Lamp", NumberOfRate = 1, LastModifiedOnDate = DateTime.Now.AddHours(-1) });
            }
            using (var scope = Services.Scope())
            {
                // Passing the existing Id updates the chair in place, changing its description,
                // its count to 3 and its change time.
                await scope.ServiceProvider.GetRequiredService<IRateSummaryService>().SaveAsync(_applicationId,
                    new RateSummaryEntity { Id = chair.Id, ObjectId = chair.ObjectId, ObjectType = "Product", ObjectDescription = "Blue chair", NumberOfRate = 3, LastModifiedOnDate = DateTime.Now });
            }
            using var readScope = Services.Scope();
            var service = readScope.ServiceProvider.GetRequiredService<IRateSummaryService>();

            Assert.Equal("Blue chair", (await service.FindAsync(chair.Id)).ObjectDescription);
            Assert.Equal(chair.Id, (await service.FindByObjectIdAsync(_applicationId, chair.ObjectId))!.Id);

            async Task<string?[]> Descriptions(RateSummaryQueryModel query) =>
                (await service.GetPagedAsync(_applicationId, query)).Content.Select(x => x.ObjectDescription).ToArray();

            // Descending by count: 5, 3, 1.
            Assert.Equal(new[] { "Cleaning", "Blue chair", "Lamp" }, await Descriptions(new RateSummaryQueryModel { Sort = "-NumberOfRate" }));
            // A term matches either the description ("chair") or the type ("Service"), and any one
            // matching term is enough; the results come in ascending count order, 3 then 5.
            Assert.Equal(new[] { "Blue chair", "Cleaning" }, await Descriptions(new RateSummaryQueryModel { ListTextSearch = new() { "chair", "Service" }, Sort = "NumberOfRate" }));
            // Only the two "Product" summaries match, in count order 1 then 3.
            Assert.Equal(new[] { "Lamp", "Blue chair" }, await Descriptions(new RateSummaryQueryModel { FullTextSearch = "Product", Sort = "NumberOfRate" }));
            // Ascending counts 1, 3, 5 in pages of one, so page 2 holds the count of 3.
            Assert.Equal(new[] { "Blue chair" }, await Descriptions(new RateSummaryQueryModel { Sort = "NumberOfRate", PageSize = 1, CurrentPage = 2 }));
            // Without Sort, the newest LastModifiedOnDate comes first: now, one hour ago, then two
            // hours ago.
            Assert.Equal(new[] { "Blue chair", "Lamp", "Cleaning" }, await Descriptions(new RateSummaryQueryModel()));

            using var deleteScope = Services.Scope();
            var deleting = deleteScope.ServiceProvider.GetRequiredService<IRateSummaryService>();
            await deleting.DeleteAsync(chair.Id);
            // A deleted summary is no longer found.
            Assert.Null(await deleting.FindAsync(chair.Id));
            // Deleting it again throws an ArgumentException with the repository's not-found text.
            Assert.Equal("RateSumaryNotFound", (await Assert.ThrowsAsync<ArgumentException>(() => deleting.DeleteAsync(chair.Id))).Message);
        }
    }
}
