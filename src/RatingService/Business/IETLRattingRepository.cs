/*
 * Data access contract for per-application rating rows: filtered listing, batch insert and removal
 * of every row of one application, each returning the entities involved.
 */
using GALREVAN.Communication.Entities;
using GALREVAN.RatingService.Models;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace GALREVAN.RatingService.Business
{
    public interface IETLRattingRepository
    {
        Task<IEnumerable<ETLRattingEntity>> ListAllAsync(Guid applicationId, ETLRattingQueryModel queryModel);
        Task<IEnumerable<ETLRattingEntity>> SaveManyAsync(Guid applicationId, List<ETLRattingEntity> models);
        Task<IEnumerable<ETLRattingEntity>> DeleteAllAsync(Guid applicationId);
    } 
}
