/*
 * One user's rating of one object; tests show that CreatedByUserId holds the rating's author and
 * that LastModifiedOnDate is what the Hour filter checks.
 */
namespace GALREVAN.Communication.Entities
{
    public class RateDetailEntity
    {
        public Guid Id { get; set; }
        public Guid ApplicationId { get; set; }
        public Guid ObjectId { get; set; }
        public int RatePoint { get; set; }
        public string? RateContent { get; set; }
        public DateTime CreatedOnDate { get; set; }
        public Guid CreatedByUserId { get; set; }
        public DateTime LastModifiedOnDate { get; set; }
        public Guid LastModifiedByUserId { get; set; }
    }
}
