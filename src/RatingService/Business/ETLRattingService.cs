/*
 * Rebuilds an application's rating statistics by running the StatisticETLRatting stored procedure
 * through Dapper on the context's connection, mapping its rows to rating entities and replacing
 * the stored rows through the repository. Listing passes straight to the repository. The
 * replacement is a delete then an insert, each saved separately.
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
    public class ETLRattingService : IETLRattingService
    {
        private readonly CommunicationDbContext _dbContext;
        private readonly IETLRattingRepository _etlRattingRepository;

        public ETLRattingService(CommunicationDbContext dbContext, IETLRattingRepository etlRattingRepository)
        {
            _dbContext = dbContext;
            _etlRattingRepository = etlRattingRepository;
        }

        public async Task<IEnumerable<ETLRattingEntity>> ListAllAsync(Guid applicationId, ETLRattingQueryModel queryModel)
        {
            return await _etlRattingRepository.ListAllAsync(applicationId, queryModel);
        }

        public async Task<IEnumerable<ETLRattingEntity>> UpdateAllAsync(Guid applicationId)
        {
            var etlRattings = new List<ETLRattingEntity>();

            var conn = _dbContext.Database.GetDbConnection();
            // Dapper runs on the connection the context owns, so it is opened here only when not
            // already open.
            if (conn.State != ConnectionState.Open)
            {
                await conn.OpenAsync();
            }
            var result = await conn.QueryAsync<ETLRattingResponseModel>("StatisticETLRatting", new { ApplicationId = applicationId }, commandType: CommandType.StoredProcedure);

            // With no rows from the procedure nothing is deleted and an empty list is returned, so
            // existing ratings stay.
            if (result.Any())
            {
                // Saved by its own SaveChangesAsync before mapping starts; Guid.Parse below throws
                // FormatException on a category id that is not a GUID.
                await _etlRattingRepository.DeleteAllAsync(applicationId);
                result.ToList().ForEach(item => {
                    etlRattings.Add(new ETLRattingEntity
                    {
                        Id = item.Id,
                        ApplicationId = applicationId,
                        ObjectId = item.FeedbackId,
                        ObjectType = item.FeedbackType,
                        CategoryId = Guid.Parse(item.FeedbackCategoryId),
                        CategoryName = item.CategoryName,
                        CategoryType = item.CatetoryType,
                        NumberOfRate = item.NumberOfRate,
                        NumberOfPoint1 = item.NumberOfPoint1,
                        NumberOfPoint2 = item.NumberOfPoint2,
                        NumberOfPoint3 = item.NumberOfPoint3,
                        NumberOfPoint4 = item.NumberOfPoint4,
                        NumberOfPoint5 = item.NumberOfPoint5,
                    });
                });
                // The Id copied from each procedure row is reset to Guid.Empty by SaveManyAsync,
                // and the returned list holds these same instances.
                await _etlRattingRepository.SaveManyAsync(applicationId, etlRattings);

            }
            return etlRattings;
        }
    }
}
