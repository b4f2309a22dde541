/*
 * Bundles an email template, subject, body, a changes text and an optional template action type.
 */
using OMS.Models.Shared.Dictionaries.EmailTemplate;
using OMS.Shared.Common.Enums.EmailTemplate;

namespace OMS.Domain.Models.Email
{
    public class SendEmailExtModel
    {
        public string Changes { get; set; }

        public EmailTemplateDto EmailTemplate { get; set; }

        public string Subject { get; set; }

        public string Body { get; set; }

        public EmailTemplateActionType? EmailTemplateActionType { get; set; }
    }
}
