/*
 * Full deposit record: number, amount, dates, source, target chart of account and the deposit's
 * items. The target account appears twice, as ToChartOfAccountId and as the ToChartOfAccount
 * summary, and nothing here keeps the two in step.
 */
using System;
using System.Collections.Generic;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.ChartOfAccount;
using OMS.Shared.Common.Enums;

namespace OMS.Models.Shared.Deposit
{
    public class DepositDto : BaseDto
    {
        public string Number { get; set; }
        public decimal? Amount { get; set; }
        public DateTime? DepositDate { get; set; }
        public DateTime? UpdateDate { get; set; }
        /// <summary>
        /// Unlike the deposit and update dates, CreateDate is non-nullable, so it defaults to
        /// DateTime.MinValue when never set.
        /// </summary>
        public DateTime CreateDate { get; set; }
        public long? SourceId { get; set; }
        public BusinessObjectType SourceType { get; set; }
        public string SourceName { get; set; }
        public bool IsDeleted { get; set; }
        public long? ToChartOfAccountId { get; set; }
        /// <summary>
        /// Items has no initializer and stays null until assigned.
        /// </summary>
        public IList<DepositItemDto> Items { get; set; }
        public ChartOfAccountShortInfoDto ToChartOfAccount { get; set; }
        public long? ReceivePaymentId { get; set; }
    }
}
