/*
 * Stores per-object rating summaries in the RateSummary set, scoped by application id. Delete
 * looks the row up untracked and throws ArgumentException when none exists. GetPagedAsync filters
 * by text in the description or type and pages the query with the same default-ordering rule as
 * the detail list. SaveAsync either inserts the incoming entity or updates the stored row from a
 * mapped instance of it.
 */
using Microsoft.EntityFrameworkCore;
using GALREVAN.Communication.DB; 
using GALREVAN.Communication.Entities;
using GALREVAN.Framework.Common;
using GALREVAN.Framework.DB.Extensions;

namespace GALREVAN.Communication.Business
{
    public class RateSummaryRepository : IRateSummaryRepository
    {
        private readonly CommunicationDbContext _dbContext;
        public RateSummaryRepository(CommunicationDbContext dbContext)
        {
            _dbContext = dbContext;
        }

        public virtual async Task<RateSummaryEntity> DeleteAsync(Guid id)
        {
            var rateSummary = await FindAsync(id);
            if (rateSummary != null)
            {
                _dbContext.RateSummary.Remove(rateSummary);
            }
            else
            {
                throw new ArgumentException(IRateSummaryRepository.Message_NotFound);
            }
            await _dbContext.SaveChangesAsync();
            return rateSummary;
        }

        public virtual async Task<RateSummaryEntity> FindAsync(Guid id)
        {
            return await _dbContext.RateSummary.Where(x => x.Id == id).AsNoTracking().FirstOrDefaultAsync();
        }

        public virtual async Task<RateSummaryEntity> FindByObjectIdAsync(Guid applicationId, Guid objectId)
        {
           // This tracked lookup returns the first summary for the object within the application,
           // or null.
           return await _dbContext.RateSummary.Where(x => x.ApplicationId == applicationId && x.ObjectId== objectId).FirstOrDefaultAsync();
        }

        public virtual async Task<Pagination<RateSummaryEntity>> GetPagedAsync(Guid applicationId, RateSummaryQueryModel queryModel)
        {
            // As in the detail list, the defaults are written back into the caller's model.
            queryModel.PageSize = queryModel.PageSize.HasValue ? queryModel.PageSize.Value :20;
            queryModel.CurrentPage = queryModel.CurrentPage.HasValue ? queryModel.CurrentPage.Value : 1;
         
              var query = _dbContext.RateSummary
                .Where(q => q.ApplicationId == applicationId);

            if (queryModel.ListTextSearch != null && queryModel.ListTextSearch.Any())
            {
                var searchPredicate = LinqKit.PredicateBuilder.New<RateSummaryEntity>();
                foreach (var textSearch in queryModel.ListTextSearch)
                {
                    // A term matches if it occurs in either ObjectDescription or ObjectType, and
                    // the terms are OR-ed together, so "a" and "b" keep rows that contain a or b
                    // in either field.
                    searchPredicate = searchPredicate.Or(q => q.ObjectDescription.Contains(textSearch) || q.ObjectType.Contains(textSearch));
                }
                query = query.Where(searchPredicate);
            }
            if (!String.IsNullOrWhiteSpace(queryModel.FullTextSearch))
            {
                var textSearch = queryModel.FullTextSearch;
                // This is added as an extra Where, so when both search forms are given, a row must
                // match one list term and also the full-text term.
                query = query.Where(q => (q.ObjectDescription.Contains(textSearch) || q.ObjectType.Contains(textSearch)));

            }

            var sort = string.Empty;
            if (string.IsNullOrWhiteSpace(queryModel.Sort) || queryModel.Sort.Equals("-LastModifiedOnDate"))
            {
                query = query.OrderByDescending(x => x.LastModifiedOnDate);
            }
            else
            {

                sort = queryModel.Sort;
            }
            return await query.GetPagedAsync(queryModel.CurrentPage.Value, queryModel.PageSize.Value, sort);

        }
        public virtual async Task<IEnumerable<RateSummaryEntity>> ListAsync(Guid applicationId, IEnumerable<Guid> objectIds)
        {
            // Contains on the id list becomes a membership condition on ObjectId inside the
            // database query.
            return await _dbContext.RateSummary.Where(x => x.ApplicationId == applicationId && objectIds.Contains(x.ObjectId)).ToListAsync();
         
        }

        public virtual async Task<RateSummaryEntity> SaveAsync(Guid applicationId, RateSummaryEntity rateSummaryEntity)
        {
            RateSummaryEntity exist = null;
            if (rateSummaryEntity.Id != Guid.Empty)
            {
                exist = await _dbContext.RateSummary.Where(x => x.Id == rateSummaryEntity.Id && x.ApplicationId == applicationId).AsNoTracking().FirstOrDefaultAsync();
            }
            else
            {
                // A caller-supplied Id is kept, and only an empty one gets a new value.
                rateSummaryEntity.Id = Guid.NewGuid();
            }
            // The application id always comes from the argument, whatever the entity carried.
            rateSummaryEntity.ApplicationId = applicationId;
            
            if (exist == null)
            {
                exist = rateSummaryEntity;
                // This branch is also reached when a given Id has no row in this application, and
                // the row is then inserted under that Id.
                _dbContext.RateSummary.Add(rateSummaryEntity); 
            }
            else
            {
                // The stored row only decides the branch, because the update is built from the
                // incoming entity and its values are what get saved.
                exist = AutoMapperUtils.AutoMap<RateSummaryEntity, RateSummaryEntity>(rateSummaryEntity); 
                _dbContext.RateSummary.Update(exist);
            }
            await _dbContext.SaveChangesAsync();

            // Returns the incoming instance, not the mapped one passed to Update.
            return rateSummaryEntity;
        }

     
    }
   
}
