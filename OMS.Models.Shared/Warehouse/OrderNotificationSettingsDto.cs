/*
 * Holds order notification settings: a Notify switch, whether to send email, the recipient, and
 * the email template, kept both as an id and as a loaded object.
 */
using Newtonsoft.Json;
using OMS.Models.Shared.Dictionaries.EmailTemplate;

namespace OMS.Models.Shared.Warehouse
{
    public class OrderNotificationSettingsDto
    {
        public bool Notify { get; set; }

        public bool SendEmail { get; set; }

        public string EmailTo { get; set; }

        public long? EmailTemplateId { get; set; }

        public EmailTemplateDto EmailTemplate { get; set; }
    }
}
