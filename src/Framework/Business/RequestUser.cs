/*
 * The calling user; its UserId becomes a saved rating's CreatedByUserId.
 */
namespace GALREVAN.Framework.Business
{
    public class RequestUser
    {
        public Guid UserId { get; set; }
    }
}
