/*
 * One expense line of a container load: the account, a bill reference, an optional amount and
 * memo, and the attention-needed reason with who set it and when.
 */
using System;

using OMS.Models.Shared;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.ChartOfAccount;
using OMS.Models.Shared.Dictionaries.AttentionNeededReason;

namespace OMS.Domain.Models.ContainerLoadTracking
{
    public class ContainerLoadTrackingExpenseModel : IdModel
    {
        public ChartOfAccountShortInfoDto ChartOfAccount { get; set; }
        public NameDto Bill { get; set; }
        public decimal? Amount { get; set; }
        public string Memo { get; set; }
        public AttentionNeededReasonDto AttentionNeededReason { get; set; }
        public string AttentionNeededUserName { get; set; }
        public DateTime? AttentionNeededCreatedDate { get; set; }
    }
}
