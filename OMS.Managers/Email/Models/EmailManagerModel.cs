/*
 * Settable data carrier for composing an email tied to a business object: recipient strings,
 * subject and body, attachment paths, an optional template order, schedule time, template id, and
 * sender choice with the configured send-from mode. It contains no logic.
 */
using OMS.Domain.Enums;
using OMS.Managers.Core;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Notification;

namespace OMS.Managers.Email.Models
{
    public class EmailManagerModel : IEmailManagerModel
    {
        public BusinessObjectType BusinessObjectType { get; set; }
        public long? OrderId { get; set; }
        public PageType PageType { get; set; }
        public string ContactCardCC { get; set; }
        public string ContactCardTo { get; set; }
        public string ContactCardBCC { get; set; }
        public string EmailText { get; set; }
        public string Subject { get; set; }
        public string[] FilePath { get; set; }
        /// <summary>
        /// Typed as object, so consumers must cast it to the type they expect.
        /// </summary>
        public object TemplateOrder { get; set; }

        public System.DateTime? ScheduleDate { get; set; }

        public long? EmailTemplateId { get; set; }

        public OutgoingEmailSenderChoice SenderChoice { get; set; }

        public OutgoingEmailSendFromMode ConfiguredSenderMode { get; set; }
    }
}
