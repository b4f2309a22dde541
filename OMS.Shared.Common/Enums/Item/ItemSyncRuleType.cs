/*
 * Enumerates item sync rule types, each with a Description label; the values run unbroken from 0
 * to 18, so an unset field reads as Default.
 */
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
	InventoryItem = 4,

	[Description("Budget Only")]
	BudgetOnly = 5,
	[Description("Config")]
	Config = 6,
	[Description("Do Not Sync")]
	DoNotSync = 7,
	[Description("Generic")]
	Generic = 8,
	[Description("Piece")]
	Piece = 9,
	/// <summary>
	/// The three SyncAs members are separate values from the kinds above, so SyncAsService (12)
	/// does not equal Service (2).
	/// </summary>
	[Description("Sync As Inventory")]
	SyncAsInventory = 10,
	[Description("Sync As Inventory Assembly")]
	SyncAsInventoryAssembly = 11,
	[Description("Sync As Service")]
	SyncAsService = 12,
	[Description("Higher Cost Price")]
	HigherCostPrice = 13,
	[Description("Higher List Cost")]
	HigherListCost = 14,
	[Description("Higher Vendors Cost Price")]
	HigherVendorsCostPrice = 15,
	[Description("Mirror Vendor Cost")]
	MirrorVendorCost = 16,
	[Description("As Purchase Item")]
	AsPurchaseItem = 17,
	[Description("As Item With Cost")]
	AsItemWithCost = 18,
}
