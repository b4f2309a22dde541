/*
 * Names one date the rule's schedule skips, with an optional reason text.
 */
using OMS.Shared.Common.Attributes;
using System;

namespace OMS.Models.Shared.InventoryCount.SheetRules
{
    public class InventoryCountSheetRuleSkippedDateDto
    {
        /// <summary>
        /// Treated as a plain calendar date, with no UTC shift.
        /// </summary>
        [SkipUtcConversion]
        public DateTime SkippedDate { get; set; }
        public string Reason { get; set; }
    }
}
