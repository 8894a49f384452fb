/*
 * The caller's rating input; tests show that a RatePoint of 6 is rejected.
 */
namespace GALREVAN.RatingService.Apis
{
    public class RateDetailRequestModel
    {
        public Guid? ObjectId { get; set; }
        public int RatePoint { get; set; }
        public string? RateContent { get; set; }
    }
}
