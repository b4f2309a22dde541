/*
 * Single id paired with a reason text.
 */
namespace OMS.Models.Shared.Base
{
    public class IdReasonModel : IdModel
    {
        public string Reason { get; set; }
    }
}
