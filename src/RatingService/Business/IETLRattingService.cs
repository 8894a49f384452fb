/*
 * Service contract for reading an application's rating rows and recomputing them, returning the
 * rows produced.
 */
using GALREVAN.Communication.Entities;
using GALREVAN.RatingService.Models;
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Threading.Tasks;

namespace GALREVAN.RatingService.Business
{
    public interface IETLRattingService
    {
        Task<IEnumerable<ETLRattingEntity>> ListAllAsync(Guid applicationId, ETLRattingQueryModel queryModel);
        Task<IEnumerable<ETLRattingEntity>> UpdateAllAsync(Guid applicationId);
    }
}
