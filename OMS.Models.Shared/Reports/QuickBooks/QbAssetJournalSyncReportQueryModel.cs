using System;
using System.Collections.Generic;

namespace OMS.Models.Shared.Reports.QuickBooks
{
    /// <summary>
    /// Filters for QB Asset Journal Sync Report.
    /// At least one transaction type must be selected.
    /// Each date filter field is per-type.
    /// </summary>
    public class QbAssetJournalSyncReportQueryModel
    {
        // Transaction type toggles
        public bool IncludeInvoice { get; set; }
        /// <summary>
        /// The IncludeNothing check below must list every toggle; a new toggle needs adding there
        /// or requests with only it set are rejected.
        /// </summary>
        public bool IncludeCustomerCredit { get; set; }
        public bool IncludeAdjustment { get; set; }
        public bool IncludeBillLanded { get; set; }
        public bool IncludeVendorCreditLanded { get; set; }

        /// <summary>True when every transaction type toggle is off — request must be rejected.</summary>
        public bool IncludeNothing =>
            !IncludeInvoice && !IncludeCustomerCredit && !IncludeAdjustment && !IncludeBillLanded && !IncludeVendorCreditLanded;

        // Global asset-account filter — applies to all types including landed-cost (which only has a header account)
        public IList<long> AssetChartOfAccountIds { get; set; }

        /// <summary>
        /// Empty or null is taken as no customer filter.
        /// </summary>
        public IList<long> CustomerIds { get; set; }

        // ── Shared filters ────────────────────────────────────────────────
        public DateTime? DateFrom { get; set; }
        /// <summary>
        /// Applies to document date on every branch, on top of the per-type start dates below.
        /// </summary>
        public DateTime? DateTo { get; set; }

        /// <summary>
        /// Exact reference number search applied uniformly to all 5 branches.
        /// Equivalent to typing "inv-4" in the search box.
        ///   Invoice           → NumberInt       = CAST(@Number AS INT)
        ///   CustomerCredit    → IndvCreditNumber = @Number
        ///   BillCredit        → Number           = @Number
        ///   Adjustment        → AdjustmentNumber = @Number
        ///   LandedCostReceipts → ReferenceNumber = @Number
        /// Null/empty disables the filter.
        /// </summary>
        public string Number { get; set; }

        // ── Per-type config start-date override ───────────────────────────
        // Null means no lower bound — show all records for that branch.
        public DateTime? InvoiceJournalStartDate { get; set; }
        /// <summary>
        /// Acts as a lower bound on top of DateFrom; a row must pass both.
        /// </summary>
        public DateTime? CustomerCreditJournalStartDate { get; set; }
        public DateTime? AdjustmentJournalStartDate { get; set; }

        // ── Per-type landed cost config start-date override ───────────────
        public DateTime? BillJournalStartDate { get; set; }
        public DateTime? VendorCreditJournalStartDate { get; set; }

        // ── JournalUpdateDate date range filter ───────────────────────────
        public DateTime? UpdatedFrom { get; set; }
        /// <summary>
        /// Filters on JournalUpdateDate, not document date, so rows never pulled from QB and
        /// without an update date can drop out.
        /// </summary>
        public DateTime? UpdatedTo { get; set; }
    }
}
