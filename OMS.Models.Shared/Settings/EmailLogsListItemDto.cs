/*
 * Carries one row of an email log list. It holds the recipient, subject, a short body with a body
 * length, sent flag, status and failure reason, related customer, vendor or order, timestamps,
 * attachments and reply links. CanReplyOn is the only computed member.
 */
using System;
using System.Collections.Generic;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Storage;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.EmailTemplate;

namespace OMS.Models.Shared.Settings
{
    public class EmailLogsListItemDto:IdModel
    {
        public EmailType Type { get; set; }
        public string To { get; set; }
        public string ShortBody { get; set; }

        /// <summary>
        /// Kept next to ShortBody, so a list can show a body length without carrying the full text.
        /// </summary>
        public long BodyLength { get; set; }

        /// <summary>
        /// Sent and Status are separate properties, and nothing here keeps them consistent.
        /// </summary>
        public bool Sent { get; set; }
        public string Subject { get; set; }

        public long? CustomerId { get; set; }
        public string CustomerName { get; set; }

        public long? VendorId { get; set; }
        public string VendorName { get; set; }

        public BusinessObjectType OrderType { get; set; }
        public string OrderNumber { get; set; }

        public DateTime? CreateDate { get; set; }
        public DateTime? UpdateDate { get; set; }
        public DateTime? ScheduledDate { get; set; }

        public long? UserId { get; set; }
        public string UserName { get; set; }

        public EmailStatusType Status { get; set; }
        public string FailedReason { get; set; }

        public long? EntityId { get; set; }

        public bool Viewed { get; set; }

        public IList<FileShortModel> Files { get; set; }

        public string UniqueMessageId { get; set; }

        public long? RepliedToId { get; set; }

        public string RepliedFromEmail { get; set; }

        /// <summary>
        /// True only when UniqueMessageId is neither null nor empty. A row without a message id
        /// cannot be replied to, whatever its Sent or Status values.
        /// </summary>
        public bool CanReplyOn => !string.IsNullOrEmpty(UniqueMessageId);
    }
}
