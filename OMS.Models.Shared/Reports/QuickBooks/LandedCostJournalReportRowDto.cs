using OMS.Shared.Common.Enums;
using System;

namespace OMS.Models.Shared.Reports.QuickBooks
{
    /// <summary>
    /// Raw per-document data returned by the landed-cost reconciliation SP.
    /// The service layer (manager) classifies each row into a
    /// <see cref="LandedCostJournalItemDto"/> DTO.
    /// </summary>
    public class LandedCostJournalReportRowDto
    {
        public long Id { get; set; }
        public string Number { get; set; }
        public string DocumentType { get; set; }
        /// <summary>
        /// Raw int from the stored procedure; the manager maps it to BusinessObjectType.
        /// </summary>
        public int EntityType { get; set; }
        public DateTime? DocumentDate { get; set; }

        /// <summary>Sum of positive LandedCost across PurchaseOrderShipmentLineItems.</summary>
        public decimal Expected { get; set; }

        /// <summary>
        /// Actual Debit amount. -1 when <see cref="AssetAccountMismatch"/> is true
        /// (wrong or unsupported debit account — sentinel preserved from the legacy SP).
        /// 0 otherwise when no matching QB journal exists.
        /// </summary>
        public decimal Actual { get; set; }

        /// <summary>Journal header exists for this document (QbId matched).</summary>
        public bool HasJournal { get; set; }

        /// <summary>Non-zero ApplicationCost exists for this document’s slts.</summary>
        public bool HasApplied { get; set; }

        /// <summary>
        /// When true, Actual is -1 rather than a real amount, so do not sum Actual without checking
        /// this flag.
        /// </summary>
        public bool AssetAccountMismatch { get; set; }
        /// <summary>
        /// Total row count of the query, the same on every row, used for paging.
        /// </summary>
        public long RowsCount { get; set; }
    }
}
