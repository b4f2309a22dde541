/*
 * One external address with an OnlyIfShortPicked flag.
 */
namespace OMS.Models.Shared.Notification
{
    public class ExternalRecipientDto
    {
        public string Address { get; set; }
        public bool OnlyIfShortPicked { get; set; }
    }
}
