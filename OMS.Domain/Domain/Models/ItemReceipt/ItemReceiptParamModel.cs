/*
 * Bundles what a caller supplies to select or seed an item receipt. That is its type, lists of
 * source ids, single related ids and flags, plus an optional model and dto already at hand.
 */
using OMS.Models.Shared.Enums.ItemReceipt;
using OMS.Models.Shared.ItemReceipt;

namespace OMS.Domain.Models.ItemReceipt;

public class ItemReceiptParamModel
{
	public ItemReceiptType ItemReceiptType { get; set; }
	public bool ItemReceiptNeedCreateBill { get; set; }
	public IList<long> ItemReceiptIds { get; set; }
	public IList<long> PurchaseOrderIds { get; set; }
	public IList<long> TransferOrderIds { get; set; }
	public IList<long> PalletIds { get; set; }
	public IList<long> VendorCreditIds { get; set; }

	public long? ProductionSchedulingId { get; set; }
	public long? WorkOrderTicketId { get; set; }
	public long? VendorId { get; set; }
	public long? PoId { get; set; }

	public bool IsDropShipMode { get; set; }

	/// <summary>
	/// True only for a non-Regular type with all five checked sources null. A non-null empty list
	/// counts as set, and a Regular type is never empty.
	/// </summary>
	public bool IsEmpty =>
		ItemReceiptType != ItemReceiptType.Regular &&
		ItemReceiptIds == null &&
		PurchaseOrderIds == null &&
		VendorCreditIds == null &&
		VendorId == null &&
		ProductionSchedulingId == null;

	public ItemReceiptModel Model { get; set; }
	public ItemReceiptDto Dto { get; set; }
}
