/*
 * Log record of one e-mail, serialized with Newtonsoft.Json: addressing, subject, plain and HTML
 * bodies, entity and thread links, template, sender user and attached files. Properties marked
 * JsonIgnore stay on the object but are left out of JSON output and skipped when reading JSON.
 * These include the sending user ids, the sent flag, the delivery method and the failure and
 * attempt counters.
 */
using OMS.Models.Shared.Storage;
using OMS.Models.Shared.User;
using OMS.Models.Shared.Base;
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.EmailTemplate;

namespace OMS.Models.Shared.Email
{
    public class EmailLogDto : BaseDto
    {
        public DateTime CreateDate { get; set; }
        public string To { get; set; }
        public string RepliedFromEmail { get; set; }
        public EmailType Type { get; set; }
        public string Subject { get; set; }
        public string Body { get; set; }
        public string HtmlBody { get; set; }
        public string Copy { get; set; }
        public string BlindCopy { get; set; }
        public long? EntityId { get; set; }
        public long? ThreadRootId { get; set; }
        /// <summary>
        /// Declared virtual, so a subclass may override it.
        /// </summary>
        public virtual BusinessObjectType? BusinessObjectType { get; set; }
        public long? EmailTemplateId { get; set; }
        public string EmailTemplateName { get; set; }
        public string UniqueMessageId { get; set; }
        public bool AllowNoteReply { get; set; }
        public long? NoteId { get; set; }
        public UserDto User { get; set; }
        public IList<FileShortModel> Files { get; set; }
        
        [JsonIgnore]
        public long? UserId { get; set; }

        [JsonIgnore]
        public long? SendFromUserId { get; set; }
        [JsonIgnore]
        public bool UseCompanyEmail { get; set; }
        [JsonIgnore]
        public bool ForceSenderMailbox { get; set; }
        [JsonIgnore]
        public bool Sent { get; set; }
        [JsonIgnore]
        public EmailDeliveryMethod DeliveryMethod { get; set; }
        [JsonIgnore]
        public int FailedCount { get; set; }
        /// <summary>
        /// This JsonIgnore applies to MaxSendAttempts; the blank line after the attribute does not
        /// detach it.
        /// </summary>
        [JsonIgnore]

        public int? MaxSendAttempts { get; set; }

        [JsonIgnore]
        public long? ChildOfId { get; set; }
    }
}
