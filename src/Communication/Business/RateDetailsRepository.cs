/*
 * Reads and writes rating rows in the RateDetails set of CommunicationDbContext, and scopes each
 * query or write by an application id. Lookups by id run untracked, while the lookup by
 * application, object and author is tracked. Both deletes find the row first, throw
 * ArgumentException when it is absent, and save at once. GetAllAsync and ListAsync build LinqKit
 * predicates that AND the application filter with OR-groups made from id or text lists, and
 * GetAllAsync hands the filtered query to the paging extension. SaveAsync clears the change
 * tracker before it chooses between insert and update.
 */
using Microsoft.EntityFrameworkCore;
using GALREVAN.Communication.DB; 
using GALREVAN.Communication.Entities;
using GALREVAN.Framework.DB.Extensions;
namespace GALREVAN.Communication.Business
{
    public class RateDetailsRepository : IRateDetailsRepository
    {
        private readonly CommunicationDbContext _dbContext;
        public RateDetailsRepository(CommunicationDbContext dbContext)
        {
            _dbContext = dbContext;
        }

        public virtual async Task<RateDetailEntity> DeleteAsync(Guid id)
        {
            // The row comes back untracked, but Remove attaches it and marks it deleted, so the
            // save below still issues the delete.
            var rateDetail = await FindAsync(id);
            if (rateDetail != null)
            {
                _dbContext.RateDetails.Remove(rateDetail);
            }
            else
            {
                // An unknown id saves nothing, and the caller gets an ArgumentException rather
                // than null.
                throw new ArgumentException(IRateDetailsRepository.Message_NotFound);
            }
            await _dbContext.SaveChangesAsync();
            return rateDetail;
        }

        public virtual async Task<RateDetailEntity> FindAsync(Guid id)
        {
            var rateDetail = await _dbContext.RateDetails.Where(x => x.Id == id).AsNoTracking().FirstOrDefaultAsync();
            return rateDetail;
        }

        public virtual async Task<RateDetailEntity> FindAsync(Guid applicationId, Guid objectId, Guid actorId)
        {
            // Unlike the lookup by id, this one is tracked, and it returns the first match if the
            // same author has more than one row for the object.
            return await _dbContext.RateDetails.Where(x => x.ApplicationId == applicationId && x.ObjectId == objectId && x.CreatedByUserId == actorId).FirstOrDefaultAsync();
        }

        public virtual async Task<RateDetailEntity> DeleteAsync(Guid applicationId, Guid objectId, Guid actorId)
        {
            var rateDetail= await FindAsync(applicationId, objectId, actorId);
            if (rateDetail != null)
            {
                _dbContext.RateDetails.Remove(rateDetail);
            }
            else
            {
                throw new ArgumentException(IRateDetailsRepository.Message_NotFound);
            }
            await _dbContext.SaveChangesAsync();
            return rateDetail;
        }

        public virtual async Task<GALREVAN.Framework.Common.Pagination<RateDetailEntity>> GetAllAsync(Guid applicationId, RateDetailQueryModel queryModel)
        {
            // Defaults are written back into the caller's query model, so after the call an unset
            // model reads page 1 and size 20.
            queryModel.PageSize = queryModel.PageSize ?? 20;
            queryModel.CurrentPage = queryModel.CurrentPage ?? 1;
            var predicate = LinqKit.PredicateBuilder.New<RateDetailEntity>();
            predicate= predicate.And(x => x.ApplicationId == applicationId);
         
            if (queryModel.ListTextSearch != null && queryModel.ListTextSearch.Any())
            {
                var subSearchPredicate = LinqKit.PredicateBuilder.New<RateDetailEntity>();
                foreach (var textSearch in queryModel.ListTextSearch)
                {
                    // Each foreach iteration has its own textSearch variable, so every OR branch
                    // keeps its own term: terms "good" and "fast" keep rows whose RateContent
                    // contains either one.
                    subSearchPredicate = subSearchPredicate.Or(x => x.RateContent.Contains(textSearch));
                }
                predicate = predicate.And(subSearchPredicate);
            }

            if ((queryModel.UserId.HasValue) && queryModel.UserId != Guid.Empty)
            {
                predicate = predicate.And(x => x.CreatedByUserId == queryModel.UserId);
            }


            if ((queryModel.ObjectId.HasValue) && queryModel.ObjectId != Guid.Empty)
            {
                predicate = predicate.And(x => x.ObjectId == queryModel.ObjectId);
            }
            if (queryModel.Hour.HasValue) { 
                DateTime now =DateTime.Now;
                // The window uses local time and includes both ends: with Hour = 24 at 10:00, it
                // keeps rows last modified from 10:00 the day before through 10:00 now.
                var previousTime = now.AddHours(-queryModel.Hour.Value);

                predicate = predicate.And(x => x.LastModifiedOnDate <=now
                                        && x.LastModifiedOnDate>= previousTime);
            }
            if (queryModel.ObjectIds != null && queryModel.ObjectIds.Any())
            {
                var subPredicate = LinqKit.PredicateBuilder.New<RateDetailEntity>();
                foreach (var id in queryModel.ObjectIds)
                {
                    subPredicate = subPredicate.Or(x => x.ObjectId == id);
                }
                predicate = predicate.And(subPredicate);
            }

            // Stays empty when the default newest-first ordering is applied here; otherwise it
            // carries the caller's sort text on to GetPagedAsync, with the query left unordered.
            var sort = string.Empty;


            var query = _dbContext.RateDetails.Where(predicate);
        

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
        public virtual async Task<IEnumerable<RateDetailEntity>> ListAsync(Guid applicationId, IEnumerable<Guid> objectIds)
        {
            // A null or empty list returns an empty result at once, without querying the database.
            if (objectIds == null || !objectIds.Any())
            {
                return Enumerable.Empty<RateDetailEntity>();
            }
            var predicate = LinqKit.PredicateBuilder.New<RateDetailEntity>();
            predicate = predicate.And(x => x.ApplicationId == applicationId);

            var subPredicate = LinqKit.PredicateBuilder.New<RateDetailEntity>();
            foreach (var objectId in objectIds)
            {
                subPredicate = subPredicate.Or(x => x.ObjectId == objectId);
            }
            predicate = predicate.And(subPredicate);

            return await _dbContext.RateDetails.Where(predicate).ToListAsync();
        }

        public virtual async Task<RateDetailEntity> SaveAsync(Guid applicationId, RateDetailEntity rateDetailEntity, Guid actorId)
        {
            RateDetailEntity exist = null;
            // An empty Id always leads to an insert, and a non-empty Id leads to an update only if
            // its row exists in this application.
            if (rateDetailEntity.Id != Guid.Empty)
            {
                exist = await _dbContext.RateDetails.Where(x => x.Id == rateDetailEntity.Id && x.ApplicationId == applicationId).AsNoTracking().FirstOrDefaultAsync();
            }
            // Detaching everything lets the Add or Update below attach the entity without clashing
            // with an instance of the same key tracked earlier in this context; it also drops any
            // unsaved tracked changes.
            _dbContext.ChangeTracker.Clear();
            
            if (exist == null)
            {
                exist = rateDetailEntity;
                // A fresh Id replaces whatever the caller sent, so an Id that has no row in this
                // application still ends up as a new row.
                exist.Id = Guid.NewGuid();
                exist.ApplicationId = applicationId;
                exist.CreatedOnDate = DateTime.Now;
                exist.CreatedByUserId = actorId;
                exist.LastModifiedOnDate = DateTime.Now;
                exist.LastModifiedByUserId = actorId;
                _dbContext.RateDetails.Add(exist);
            }
            else
            {
              
                // Only content and point come from the input, while the author, creation fields
                // and ObjectId keep their stored values.
                exist.RateContent = rateDetailEntity.RateContent;
                exist.RatePoint = rateDetailEntity.RatePoint;
                exist.LastModifiedOnDate = DateTime.Now;
                exist.LastModifiedByUserId = actorId;
               
                _dbContext.RateDetails.Update(exist);
            }
            await _dbContext.SaveChangesAsync();
            return exist;
        }

    } 
}
