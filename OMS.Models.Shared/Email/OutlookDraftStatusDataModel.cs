/*
 * Stored status of an Outlook draft: when it was created, the draft file id and opened date (both
 * nullable), and failure details.
 */
using System;
using OMS.Shared.Common.Enums;

namespace OMS.Models.Shared.Email
{
    public class OutlookDraftStatusDataModel
    {
        public DateTime CreateDate { get; set; }
        public long? OutlookDraftFileId { get; set; }
        public DateTime? OutlookDraftOpenedDate { get; set; }
        public bool IsFailed { get; set; }
        public string FailedReason { get; set; }
    }
}
