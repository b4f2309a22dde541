/*
 * True only for the by-location and by-lot/serial dimensions. Only these scope the value lookup to
 * the rule's warehouse; all others get null.
 */
using OMS.Shared.Common.Enums.InventoryCount;

namespace OMS.ViewModels.Settings.InventoryCountAutomation
{
	public class SheetRuleValueScope
	{
		public bool SelectsLocations(InventoryCountSheetRuleDimension dimension) => dimension == InventoryCountSheetRuleDimension.ByLocation || dimension == InventoryCountSheetRuleDimension.ByLotSerial;

		public long? WarehouseScopeFor(InventoryCountSheetRuleDimension dimension, long? ruleWarehouseId) => SelectsLocations(dimension) ? ruleWarehouseId : null;
	}
}
