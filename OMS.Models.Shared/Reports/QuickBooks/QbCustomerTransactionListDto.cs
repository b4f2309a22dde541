/*
 * Describes one customer transaction row of the QuickBooks sync report: a numbered document with
 * its customer, date and nullable amount, plus the shared sync fields. It carries two nullable
 * resync flags, NeedReSync and QBNeedReSync, and a TypeStr text alongside the Type enum.
 */
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Models.QuickBooks;
using System;

namespace OMS.Models.Shared.Reports.QuickBooks
{
    public class QbCustomerTransactionListDto
        : NumberDto, ISyncEntityModel
    {
        public long? CustomerId { get; set; }
        public string? CustomerName { get; set; }
        public DateTime? Date { get; set; }
        public decimal? Amount { get; set; }

        public EntitySyncStatus Status { get; set; }
        public BusinessObjectType Type { get; set; }
        public string? QbId { get; set; }
        public DateTime? LastSyncDate { get; set; }
        public DateTime? UpdateDate { get; set; }

        public bool? NeedReSync { get; set; }
        public bool? QBNeedReSync { get; set; }
        public string? TypeStr { get; set; }

    }
}
