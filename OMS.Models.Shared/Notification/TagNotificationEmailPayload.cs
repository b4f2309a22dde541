/*
 * Email payload whose IsTagNotification defaults to true, alongside the tag name.
 */
namespace OMS.Models.Shared.Notification
{
    public class TagNotificationEmailPayload
    {
        public bool IsTagNotification { get; set; } = true;

        public string TagName { get; set; }
    }
}
