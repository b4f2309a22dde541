using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.JournalEntry;
using System;

namespace OMS.Models.Shared.Reports.QuickBooks
{
    /// <summary>
    /// Classified result for one document in the landed cost journal report.
    /// </summary>
    public class LandedCostJournalItemDto
    {
        public long Id { get; set; }

        public string Number { get; set; }

        public string DocumentType { get; set; }

        public BusinessObjectType EntityType { get; set; }

        public DateTime? DocumentDate { get; set; }

        public LandedCostJournalStatus Status { get; set; }
        public string? QbId { get; set; }

        /// <summary>
        /// Expected, Actual and Diff follow the raw row; Actual may carry the -1 mismatch marker.
        /// </summary>
        public decimal Expected { get; set; }

        public decimal Actual { get; set; }

        public decimal Diff { get; set; }

        /// <summary>
        /// Non-null for <see cref="LandedCostJournalStatus.Missing"/> — explains why there is no
        /// QB journal: "No asset account" (overhead account not configured) or
        /// "Expected is 0" (no line item with LandedCost > 0).
        /// </summary>
        public string? MissingAccountReason { get; set; }

        /// <summary>
        /// Total row count of the full query, repeated on each row for paging.
        /// </summary>
        public long RowsCount { get; set; }
    }
}
