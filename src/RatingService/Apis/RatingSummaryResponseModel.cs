/*
 * Summary returned by IRatingService.FindAsync; Program and the tests poll its NumberOfRate to
 * tell when the background job has written it.
 */
namespace GALREVAN.RatingService.Apis
{
    public class RatingSummaryResponseModel
    {
        public Guid ObjectId { get; set; }
        public int NumberOfRate { get; set; }
        public int NumberOfPoint1 { get; set; }
        public int NumberOfPoint2 { get; set; }
        public int NumberOfPoint3 { get; set; }
        public int NumberOfPoint4 { get; set; }
        public int NumberOfPoint5 { get; set; }
        public double AvgPoint { get; set; }
    }
}
