/*
 * Maps a document type and template type to the id of the default email template for tag
 * notifications.
 */
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.EmailTemplate;

namespace OMS.Models.Shared.Dictionaries.EmailTemplate
{
    public class TagNotificationDefaultTemplateDto
    {
        public BusinessObjectType DocumentType { get; set; }

        public EmailTemplateType TemplateType { get; set; }

        public long EmailTemplateId { get; set; }
    }
}
