/*
 * Persists per-application rating rows through the EF Core context: reads filter one application's
 * rows, deletion removes all of them, and saving inserts a batch, each write committing on its
 * own.
 */
using Dapper;
using Microsoft.EntityFrameworkCore;
using GALREVAN.Communication.DB;
using GALREVAN.Communication.Entities;
using GALREVAN.RatingService.Models;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;

namespace GALREVAN.RatingService.Business
{
    public class ETLRattingRepository : IETLRattingRepository
    {
        private readonly CommunicationDbContext _dbContext;

        public ETLRattingRepository(CommunicationDbContext dbContext)
        {
            _dbContext = dbContext;
        }

        public async Task<IEnumerable<ETLRattingEntity>> DeleteAllAsync(Guid applicationId)
        {
            // Rows are loaded and tracked first so RemoveRange can mark them; with none found the
            // save commits nothing.
            var records = await _dbContext.ETLRattingEntity.Where(x => x.ApplicationId == applicationId).ToListAsync();
            _dbContext.ETLRattingEntity.RemoveRange(records);
            await _dbContext.SaveChangesAsync();
            return records;
        }

        public async Task<IEnumerable<ETLRattingEntity>> ListAllAsync(Guid applicationId, ETLRattingQueryModel queryModel)
        {
            List<ETLRattingEntity> list = await _dbContext.ETLRattingEntity.Where(x=> x.ApplicationId == applicationId).ToListAsync();
            if(!string.IsNullOrEmpty(queryModel.CategoryType))
                list = list.Where(x=> x.CategoryType == queryModel.CategoryType).ToList();
            if(queryModel.ObjectIds != null && queryModel.ObjectIds.Any())
                list = list.Where(x=> queryModel.ObjectIds.Contains(x.ObjectId)).ToList();
            return list;
        }

        public async Task<IEnumerable<ETLRattingEntity>> SaveManyAsync(Guid applicationId, List<ETLRattingEntity> models)
        {
            // Discards each incoming Id on the caller's own entities before they are added.
            models.ForEach(x => x.Id = Guid.Empty);
            _dbContext.ETLRattingEntity.AddRange(models);
            await _dbContext.SaveChangesAsync();
            return models;
        }
    }
}
