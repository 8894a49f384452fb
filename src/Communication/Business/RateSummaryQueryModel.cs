/*
 * Options for listing summaries; tests show that ListTextSearch terms match either the description
 * or the object type.
 */
namespace GALREVAN.Communication.Business
{
    public class RateSummaryQueryModel
    {
        public int? CurrentPage { get; set; }
        public int? PageSize { get; set; }
        public string? Sort { get; set; }
        public List<string>? ListTextSearch { get; set; }
        public string? FullTextSearch { get; set; }
    }
}
