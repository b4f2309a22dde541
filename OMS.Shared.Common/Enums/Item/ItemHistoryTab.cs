/*
 * Selects a tab of the item history view, or WithoutTabs (2).
 */
namespace OMS.Shared.Common.Enums.Item;

public enum ItemHistoryTab
{
	InvoiceRate = 0,
	VendorCost = 1,
	WithoutTabs = 2,
	Purchase = 3,
	Sale = 4,
}
