/*
 * Maps one notification event type and template type to the id of the email template used by
 * default.
 */
using OMS.Shared.Common.Enums.EmailTemplate;
using OMS.Shared.Common.Enums.Notification;

namespace OMS.Models.Shared.Dictionaries.EmailTemplate
{
    public class PickOrderWorkflowDefaultTemplateDto
    {
        public UserNotificationCategory EventType { get; set; }

        public EmailTemplateType TemplateType { get; set; }

        public long EmailTemplateId { get; set; }
    }
}
