/*
 * Carries the input for a transfer order action: the target order or item, the action, its
 * original and new quantities, related request ids, the calling list page and the orders to close
 * in bulk.
 */
using System.Collections.Generic;

using OMS.Models.Shared.Base;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.ActionsManager;

namespace OMS.Domain.Models.ActionsManager.TransferOrder;

public class TransferOrderActionManagerInputModel
{
	public long? TransferOrderId { get; set; }

	public long? TransferOrderItemId { get; set; }

	public ActionType Action { get; set; }

	public string ActionDisplayName { get; set; }

	public decimal? OriginalQty { get; set; }

	public decimal? Qty { get; set; }

	public ActionsManagerNextAction NextAction { get; set; }

	public IList<long> RequestIds { get; set; }

	public OrderListViewItemsPageType CallerId { get; set; }

	/// <summary>
	/// Starts as an empty list, whereas RequestIds stays null until it is set.
	/// </summary>
	public IList<NameDto> TransferOrdersToBulkClose { get; set; } = new List<NameDto>();
}
