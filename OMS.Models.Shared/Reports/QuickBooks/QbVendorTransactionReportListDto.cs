using OMS.Models.Shared.Base;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Models.QuickBooks;
using System;

namespace OMS.Models.Shared.Reports.QuickBooks
{
    /// <summary>
    /// Sync view of one vendor transaction, handled by shared code through ISyncEntityModel.
    /// </summary>
    public class QbVendorTransactionReportListDto
        : NumberDto, ISyncEntityModel
    {
        public long? VendorId { get; set; }
        public string? VendorName { get; set; }
        public DateTime? Date { get; set; }
        public decimal? Amount { get; set; }

        public EntitySyncStatus Status { get; set; }
        public BusinessObjectType Type { get; set; }
        public string? QbId { get; set; }
        public DateTime? LastSyncDate { get; set; }
        public DateTime? UpdateDate { get; set; }
        public bool? NeedReSync { get; set; }
        /// <summary>
        /// How many times the sync was tried again.
        /// </summary>
        public int SyncRetryAttempts { get; set; }
        /// <summary>
        /// The text of the last sync error, in the user's language.
        /// </summary>
        public string? ExceptionExtendedLocalization { get; set; }
    }
}
