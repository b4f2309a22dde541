/*
 * Describes one outgoing email: a single recipient string, subject, plain and HTML bodies, copy
 * and blind copy address sequences, and flags to parse the body or attach a PDF. It names the
 * business object it concerns by id, Guid or type, and an optional customer or vendor. The
 * InternalService region adds the schedule date, user, template, reply and file ids, extra JSON
 * data, failure count, flag and reason, the delivery method, and the choice of sender.
 */
using System;
using System.Collections.Generic;
using OMS.Shared.Common.Enums;

namespace OMS.Models.Shared
{
    public class EmailModel
    {
        public string To { get; set; }
        public string Subject { get; set; }
        public string Body { get; set; }
        public string HtmlBody { get; set; }
        public IEnumerable<string> Copy { get; set; }
        public IEnumerable<string> BlindCopy { get; set; }
        public bool NeedToParseEmailBody { get; set; }
        public bool NeedToAttachPdf { get; set; }

        /// <summary>
        /// Both keys are nullable, so an email may name its entity by id, by Guid, or not at all.
        /// </summary>
        public long? EntityId { get; set; }
        public Guid? EntityUid { get; set; }

        public BusinessObjectType? BusinessObjectType { get; set; }
        public bool IsSent { get; set; }

        public long? CustomerId { get; set; }
        public long? VendorId { get; set; }

        #region InternalService

        public DateTime? ScheduleDate { get; set; }
        public long? UserId { get; set; }
        public string AdditionalDataJson { get; set; }
        public IList<long> FileIds { get; set; }
        public long? EmailTemplateId { get; set; }
        public long? ReplyToId { get; set; }

        public int FailedCount { get; set; }
        public bool IsFailed { get; set; }
        public string FailedReason { get; set; }
        public bool UseCompanyEmail { get; set; }

        public EmailDeliveryMethod DeliveryMethod { get; set; }
        public Guid? OutlookDraftToken { get; set; }

        public OutgoingEmailSenderChoice SenderChoice { get; set; }
        public long? SendFromUserId { get; set; }
        public bool ForceSenderMailbox { get; set; }
        public string RepliedFromEmail { get; set; }

        #endregion
    }
}
