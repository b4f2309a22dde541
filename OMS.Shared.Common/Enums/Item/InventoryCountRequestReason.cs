using OMS.Shared.Common.Attributes;
using System.ComponentModel;

namespace OMS.Shared.Common.Enums.Item;

public enum InventoryCountRequestReason
{
	/// <summary>
	/// Zero means no reason given.
	/// </summary>
	[Name("")]
	[Description("")]
	None = 0,

	[Name("Picked Less")]
	[Description("Picked Less")]
	PickedLess = 1,

	/// <summary>
	/// The shelf was checked and the item was not there.
	/// </summary>
	[Name("Not Found")]
	[Description("Not Found")]
	NotFound = 2,

	/// <summary>
	/// Picked More and Found Unexpected Inventory both point to more stock than the record shows.
	/// </summary>
	[Name("Picked More")]
	[Description("Picked More")]
	PickedMore = 3,

	/// <summary>
	/// Something was found at the location that was not expected to be there.
	/// </summary>
	[Name("Found Unexpected Inventory")]
	[Description("Found Unexpected Inventory")]
	FoundUnexpectedInventory = 4,

	/// <summary>
	/// The order quantity was reduced, so a count of the shelf is what can say
	/// where the difference stood.
	/// </summary>
	[Name("Order Qty Reduced")]
	[Description("Order Qty Reduced")]
	OrderQuantityReduced = 5,
	[Description("Not In Stock Reason")]
	NotInStockReason,
	[Description("Picking Discrepancy")]
	PickingDiscrepancy,
}
