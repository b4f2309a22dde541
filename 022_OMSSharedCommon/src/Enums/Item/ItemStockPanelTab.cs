namespace OMS.Shared.Common.Enums.Item;

public enum ItemStockPanelTab
{
	/// <summary>
	/// Values are plain tab indexes.
	/// </summary>
	InStock = 0,
	IncomingPo = 1,
	// Read by the code, not declared in the first commit: values continue after the highest.
	Overview = 2,
}
