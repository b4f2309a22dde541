using System.ComponentModel;

namespace OMS.Shared.Common.Enums.Item;

public enum ItemSyncRuleType
{
	/// <summary>
	/// Default is zero, while the inventory type is its own value, 4.
	/// </summary>
	[Description("Default")]
	Default = 0,

	[Description("Non Inventory Item")]
	NonInventoryItem = 1,

	[Description("Service")]
	Service = 2,

	[Description("Other Charge Item")]
	OtherChargeItem = 3,

	[Description("Inventory")]
	InventoryItem = 4
}
