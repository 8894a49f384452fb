/*
 * Carries a nullable category string and a nullable list of object Guids.
 */
namespace GALREVAN.RatingService.Models
{
    public class ETLRattingQueryModel
    {
        public string? CategoryType { get; set; }
        public List<Guid>? ObjectIds { get; set; }
    }
}
