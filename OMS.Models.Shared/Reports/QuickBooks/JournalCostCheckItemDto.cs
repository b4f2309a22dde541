using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.JournalEntry;
using System;

namespace OMS.Models.Shared.Reports.QuickBooks
{
    /// <summary>
    /// One row of the journal cost check; each cost kind has expected, actual and diff figures for
    /// comparison.
    /// </summary>
    public class JournalCostCheckItemDto
    {
        public long Id { get; set; }

        public string Number { get; set; }

        public string DocumentType { get; set; }

        public BusinessObjectType EntityType { get; set; }

        public DateTime? DocumentDate { get; set; }

        /// <summary>
        /// RemovalReason is filled only for the skip statuses described below; other statuses leave
        /// it null.
        /// </summary>
        public JournalCostCheckStatus Status { get; set; }
        /// <summary>
        /// Non-null for SkipTypeMismatch / SkipQbOperationType — distinguishes which type/operation failed.
        /// For SkipTypeMismatch: a type name ("Item", "Account", etc.) or "invalid ID".
        /// For SkipQbOperationType: a QB operation type ("update", "create", "delete", "void", etc.).
        /// </summary>
        public string RemovalReason { get; set; } = null;

        // ── COGS journal = total value of goods sold ──
        public decimal CogsExpected { get; set; }
        public decimal CogsActual { get; set; }
        /// <summary>
        /// Gap between CogsExpected and CogsActual; zero means the journal matches the computed
        /// value.
        /// </summary>
        public decimal CogsDiff { get; set; }

        // ── Landed Cost journal = total landed cost portion ──
        public decimal LandedExpected { get; set; }
        public decimal LandedActual { get; set; }
        public decimal LandedDiff { get; set; }

        // ── Labor ──
        public decimal LaborExpected { get; set; }
        public decimal LaborActual { get; set; }
        public decimal LaborDiff { get; set; }

        /// <summary>
        /// Link expense uses the same expected, actual and diff layout as the other cost kinds.
        /// </summary>
        public decimal LinkExpenseExpected { get; set; }
        public decimal LinkExpenseActual { get; set; }
        public decimal LinkExpenseDiff { get; set; }

        /// <summary>
        /// Total row count of the full query, repeated on every row for paging.
        /// </summary>
        public long RowsCount { get; set; }
    }
}
