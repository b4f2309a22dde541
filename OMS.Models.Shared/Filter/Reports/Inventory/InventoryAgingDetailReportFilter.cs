/*
 * Holds an optional ItemId, an InventoryAging value that defaults to the enum's zero member, and a
 * zero-quantity switch.
 */
using OMS.Models.Shared.Base.Filter;
using OMS.Models.Shared.Reports.Enums;

namespace OMS.Models.Shared.Filter.Reports.Inventory
{
    public class InventoryAgingDetailReportFilter : BaseReportFilter
    {
        public long? ItemId { get; set; }
        public InventoryAging Aging { get; set; }

        public bool HideZeroQtyItems { get; set; }
    }
}
