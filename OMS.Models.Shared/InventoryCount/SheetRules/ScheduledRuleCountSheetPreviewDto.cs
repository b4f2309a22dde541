/*
 * Describes one sheet of a schedule preview: its labels, rule name, part position and per-kind row
 * tallies, with the rows themselves.
 */
using System.Collections.Generic;

namespace OMS.Models.Shared.InventoryCount.SheetRules
{
    /// <summary>
    /// One generated sheet of a schedule preview.
    /// </summary>
    public class ScheduledRuleCountSheetPreviewDto
    {
        /// <summary>
        /// Starts Rows empty, so rows can be added without a null check.
        /// </summary>
        public ScheduledRuleCountSheetPreviewDto()
        {
            Rows = new List<CycleCountPreviewSheetRowDto>();
        }

        public string SheetName { get; set; }
        public string GroupingLabel { get; set; }
        public string SheetKindLabel { get; set; }
        public string RuleName { get; set; }
        public int PartNumber { get; set; }
        public int PartCount { get; set; }
        /// <summary>
        /// Set separately from Rows; nothing here keeps it equal to Rows.Count.
        /// </summary>
        public int TotalRows { get; set; }
        public int PositiveStockRows { get; set; }
        public int ZeroStockRows { get; set; }
        public int NegativeStockRows { get; set; }
        public int UnknownLocationRows { get; set; }
        public IList<CycleCountPreviewSheetRowDto> Rows { get; set; }
    }
}
