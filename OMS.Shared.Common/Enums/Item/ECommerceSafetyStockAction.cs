namespace OMS.Shared.Common.Enums.Item;

/// <summary>
/// What the client does with the eCommerce safety-stock outcome the server returns after an item save.
/// </summary>
public enum ECommerceSafetyStockAction
{
	/// <summary>
	/// Nothing to tell the user.
	/// </summary>
	None = 0,

	/// <summary>
	/// The user is told what happened to the child items (see ECommerceSafetyStockChildrenAction).
	/// </summary>
	ShowMessage = 1,
}
