/*
 * Describes one row of the inventory count order list: date, target count date, warehouse, user,
 * scan location and memo, with number and id from its bases.
 */
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Attributes;
using OMS.Shared.Common.Models;
using System;

namespace OMS.Models.Shared.InventoryCount.List
{
    public class InventoryCountOrderListItemDto : NumberDto, IBaseListItemModel, IIdModel
    {
        /// <summary>
        /// Unlike TargetCountDate, it carries no SkipUtcConversion attribute.
        /// </summary>
        public DateTime Date { get; set; }

        /// <summary>
        /// True calendar day; date-only — never UTC-shifted.
        /// </summary>
        [SkipUtcConversion]
        public DateTime? TargetCountDate { get; set; }
        public string Warehouse { get; set; }
        public string User { get; set; }
        public string ScanLocation { get; set; }
        public string Memo { get; set; }
    }
}
