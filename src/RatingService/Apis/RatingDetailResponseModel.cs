/*
 * Outward view of one rating, which keeps its author and last change time but not its application
 * or creation date.
 */
namespace GALREVAN.RatingService.Apis
{
    public class RatingDetailResponseModel
    {
        public Guid Id { get; set; }
        public Guid ObjectId { get; set; }
        public int RatePoint { get; set; }
        public string? RateContent { get; set; }
        public Guid CreatedByUserId { get; set; }
        public DateTime LastModifiedOnDate { get; set; }
    }
}
