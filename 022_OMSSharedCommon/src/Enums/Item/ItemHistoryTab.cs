namespace OMS.Shared.Common.Enums.Item;

public enum ItemHistoryTab
{
	/// <summary>
	/// WithoutTabs is a layout that shows no tabs, not a third tab.
	/// </summary>
	InvoiceRate = 0,
	VendorCost = 1,
	WithoutTabs = 2,
	// Read by the code, not declared in the first commit: values continue after the highest.
	Purchase = 3,
	Sale = 4,
}
