/*
 * Lists one location for zero-stock handling. Both the location id and the type are nullable, and
 * Index orders the entries.
 */
using OMS.Shared.Common.Enums;

namespace OMS.Models.Shared.InventoryCount.SheetRules
{
    public class InventoryCountSheetRuleZeroStockLocationDto
    {
        public long? InventoryLocationId { get; set; }
        public string LocationName { get; set; }
        public InventoryLocationType? LocationType { get; set; }
        public int Index { get; set; }
    }
}
