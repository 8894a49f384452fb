/*
 * Filters, sort and paging for listing ratings; tests show that Hour = 1 leaves out a rating last
 * modified three hours earlier.
 */
namespace GALREVAN.Communication.Business
{
    public class RateDetailQueryModel
    {
        public int? CurrentPage { get; set; }
        public int? PageSize { get; set; }
        public string? Sort { get; set; }
        public List<string>? ListTextSearch { get; set; }
        public Guid? UserId { get; set; }
        public Guid? ObjectId { get; set; }
        public List<Guid>? ObjectIds { get; set; }
        public int? Hour { get; set; }
    }
}
