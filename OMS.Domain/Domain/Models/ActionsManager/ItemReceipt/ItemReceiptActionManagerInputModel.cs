/*
 * Names the item receipt line an action applies to, with the action and its display label.
 */
using OMS.Shared.Common.Enums.ActionsManager;

namespace OMS.Domain.Models.ActionsManager.ItemReceipt;

public class ItemReceiptActionManagerInputModel
{
	public long? ItemReceiptItemId { get; set; }

	public ActionType Action { get; set; }

	public string ActionDisplayName { get; set; }
}
