/*
 * Stored aggregate of one object's ratings within an application: a count for each point from 1 to
 * 5, their total and the average. For example, ratings of 4 and 5 give counts 0, 0, 0, 1, 1 and an
 * AvgPoint of 4.5.
 */
namespace GALREVAN.Communication.Entities
{
    public class RateSummaryEntity
    {
        public Guid Id { get; set; }
        public Guid ApplicationId { get; set; }
        public Guid ObjectId { get; set; }
        public string? ObjectType { get; set; }
        public string? ObjectDescription { get; set; }
        public int NumberOfRate { get; set; }
        public int NumberOfPoint1 { get; set; }
        public int NumberOfPoint2 { get; set; }
        public int NumberOfPoint3 { get; set; }
        public int NumberOfPoint4 { get; set; }
        public int NumberOfPoint5 { get; set; }
        public double AvgPoint { get; set; }
        public DateTime? LastModifiedOnDate { get; set; }
    }
}
