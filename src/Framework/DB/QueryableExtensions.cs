/*
 * Pages any EF Core query in three steps: an optional sort by property name, a count of all
 * matching rows, then a fetch of one page with Skip and Take. This takes two database round trips.
 */
using Microsoft.EntityFrameworkCore;
using GALREVAN.Framework.Common;

namespace GALREVAN.Framework.DB.Extensions
{
    public static class QueryableExtensions
    {
        // sort: "Field" ascending, "-Field" descending, empty keeps the query's order.
        public static async Task<Pagination<T>> GetPagedAsync<T>(this IQueryable<T> query, int page, int pageSize, string sort) where T : class
        {
            if (!string.IsNullOrWhiteSpace(sort))
            {
                // The name goes to EF.Property as given, and a name that is not a mapped property
                // fails when the query runs.
                var field = sort.TrimStart('-');
                query = sort.StartsWith('-')
                    ? query.OrderByDescending(x => EF.Property<object>(x, field))
                    : query.OrderBy(x => EF.Property<object>(x, field));
            }
            // The count is taken before Skip and Take, so the total covers every page.
            var totalRecords = await query.CountAsync();
            // Pages start at 1, so page 2 with a size of 3 skips 3 rows.
            var content = await query.Skip((page - 1) * pageSize).Take(pageSize).ToListAsync();
            // TotalPages rounds up, so 4 records at a size of 3 give 2 pages.
            return new Pagination<T>
            {
                CurrentPage = page,
                PageSize = pageSize,
                TotalPages = (int)Math.Ceiling(totalRecords / (double)pageSize),
                TotalRecords = totalRecords,
                NumberOfRecords = content.Count,
                Content = content
            };
        }
    }
}
