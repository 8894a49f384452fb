/*
 * Its field names and its string category id differ from ETLRattingEntity's, for example
 * FeedbackId against ObjectId, so moving values between the two cannot rely on matching names.
 */
namespace GALREVAN.RatingService.Models
{
    // A row of the stored procedure StatisticETLRatting.
    public class ETLRattingResponseModel
    {
        public Guid Id { get; set; }
        public Guid FeedbackId { get; set; }
        public string? FeedbackType { get; set; }
        public string? FeedbackCategoryId { get; set; }
        public string? CategoryName { get; set; }
        public string? CatetoryType { get; set; }
        public int NumberOfRate { get; set; }
        public int NumberOfPoint1 { get; set; }
        public int NumberOfPoint2 { get; set; }
        public int NumberOfPoint3 { get; set; }
        public int NumberOfPoint4 { get; set; }
        public int NumberOfPoint5 { get; set; }
    }
}
