/*
 * Tabs of the item stock panel: in stock, incoming PO, and overview.
 */
namespace OMS.Shared.Common.Enums.Item;

public enum ItemStockPanelTab
{
	InStock = 0,
	IncomingPo = 1,
	Overview = 2,
}
