/*
 * Selects the item pricing tab (0) or the customer pricing tab (1).
 */
namespace OMS.Shared.Common.Enums.Item;

public enum AssignPriceTab
{
	ItemPricing = 0,
	CustomerPricing = 1
}
