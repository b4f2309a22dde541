/*
 * Gathers the counts a schedule preview shows for one rule: eligible rows split by known location
 * and find-item tasks, stock-state tallies, sheets and rows to generate, exclusions, and the
 * oldest counted date. Each figure is a plain settable value, and nothing here checks that the
 * parts add up to the totals.
 */
using System;

namespace OMS.Models.Shared.InventoryCount.SheetRules
{
    /// <summary>
    /// Summary counts for a schedule preview.
    /// </summary>
    public class ScheduledRuleCountPreviewDto
    {
        public int TotalEligibleCount { get; set; }
        public int EligibleKnownLocationCount { get; set; }
        public int EligibleFindItemCount { get; set; }
        public int MatchingItemCount { get; set; }
        public int PositiveStockCount { get; set; }

        public int SheetCount { get; set; }
        public int RowsToGenerateCount { get; set; }

        public int AlreadyOnOpenCountCount { get; set; }
        public int ItemsNeedingAttentionCount { get; set; }

        public int ZeroStockCount { get; set; }
        public int NegativeStockCount { get; set; }
        public int NeverCountedCount { get; set; }

        public int KnownLocationRowCount { get; set; }
        public int FindItemTaskCount { get; set; }

        public int ExcludedCount { get; set; }
        public string FindItemSearchScope { get; set; }

        //Oldest last-counted date; null means never counted
        public DateTime? OldestCountedAt { get; set; }
    }
}
