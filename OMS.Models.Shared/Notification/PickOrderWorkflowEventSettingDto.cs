/*
 * Notification setting for one pick order workflow event, keyed by a plain int EventType. It has a
 * master flag, plus popup, email and SMS switches for the assigned, document creator and sales rep
 * roles. Each role has its own OnlyIfShortPicked flag. The setting also holds a template id per
 * channel, per-user channels and external recipients.
 */
using System.Collections.Generic;

namespace OMS.Models.Shared.Notification
{
    public class PickOrderWorkflowEventSettingDto
    {
        /// <summary>
        /// A raw int rather than an enum, so no type check limits which event values can be stored.
        /// </summary>
        public int EventType { get; set; }
        public bool EnableNotification { get; set; }
        public bool AssignedPopup { get; set; }
        public bool AssignedEmail { get; set; }
        public bool AssignedSms { get; set; }
        public bool AssignedOnlyIfShortPicked { get; set; }
        public bool DocumentCreatorPopup { get; set; }
        public bool DocumentCreatorEmail { get; set; }
        public bool DocumentCreatorSms { get; set; }
        public bool DocumentCreatorOnlyIfShortPicked { get; set; }
        public bool SalesRepPopup { get; set; }
        public bool SalesRepEmail { get; set; }
        public bool SalesRepSms { get; set; }
        public bool SalesRepOnlyIfShortPicked { get; set; }
        public string PopupColor { get; set; }
        public long? PopupTemplateId { get; set; }
        public long? EmailTemplateId { get; set; }
        public long? SmsTemplateId { get; set; }
        /// <summary>
        /// Unlike the tag and user task settings, these three lists have no initializer, so they
        /// are null until assigned.
        /// </summary>
        public IList<WorkflowEventUserChannelDto> UserChannels { get; set; }
        public IList<ExternalRecipientDto> ExternalEmails { get; set; }
        public IList<ExternalRecipientDto> ExternalPhones { get; set; }
    }
}
