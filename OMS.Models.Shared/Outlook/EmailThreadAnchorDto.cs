/*
 * Email id with the optional id of its thread's root email.
 */
namespace OMS.Models.Shared.Outlook
{
    public class EmailThreadAnchorDto
    {
        public long Id { get; set; }
        public long? ThreadRootId { get; set; }
    }
}
