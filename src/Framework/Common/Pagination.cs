/*
 * One page of results: NumberOfRecords counts this page's items and TotalRecords counts all
 * matches; Content starts empty rather than null.
 */
namespace GALREVAN.Framework.Common
{
    public class Pagination<T>
    {
        public int CurrentPage { get; set; }
        public int PageSize { get; set; }
        public int TotalPages { get; set; }
        public int TotalRecords { get; set; }
        public int NumberOfRecords { get; set; }
        public IEnumerable<T> Content { get; set; } = Enumerable.Empty<T>();
    }
}
