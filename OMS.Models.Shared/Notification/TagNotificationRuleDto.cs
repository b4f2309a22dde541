/*
 * One tag notification rule. It names the document type and the tag it watches, and its event type
 * defaults to TagAssigned. Each channel has its own enable flag, template id and recipient roles.
 */
using System;
using System.Collections.Generic;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Notifications;

namespace OMS.Models.Shared.Notification
{
    public class TagNotificationRuleDto
    {
        /// <summary>
        /// A non-nullable Guid, so a rule built without an id holds Guid.Empty.
        /// </summary>
        public Guid Id { get; set; }
        public BusinessObjectType DocumentType { get; set; }
        public long DocumentTagId { get; set; }
        public bool Enabled { get; set; }
        public TagNotificationEventType EventType { get; set; } = TagNotificationEventType.TagAssigned;
        public bool InAppEnabled { get; set; }
        public bool EmailEnabled { get; set; }
        public bool SmsEnabled { get; set; }
        public long? PopupTemplateId { get; set; }
        public long? EmailTemplateId { get; set; }
        public long? SmsTemplateId { get; set; }
        /// <summary>
        /// Recipients are chosen per channel, so in-app, email and SMS can each target different
        /// roles.
        /// </summary>
        public TagNotificationRecipientRole InAppRoles { get; set; }
        public TagNotificationRecipientRole EmailRoles { get; set; }
        public TagNotificationRecipientRole SmsRoles { get; set; }
        /// <summary>
        /// All three recipient lists start empty, so a new rule can be added to without a null
        /// check. Assigning null still replaces them.
        /// </summary>
        public IList<WorkflowEventUserChannelDto> UserChannels { get; set; } = new List<WorkflowEventUserChannelDto>();
        public IList<ExternalRecipientDto> ExternalEmails { get; set; } = new List<ExternalRecipientDto>();
        public IList<ExternalRecipientDto> ExternalPhones { get; set; } = new List<ExternalRecipientDto>();
    }
}
