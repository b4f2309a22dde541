/*
 * Gathers what a receipt print preview is built from: the receipt's type, id and date, its lines,
 * their selling items, two unique-id strings and the label print type.
 */
using OMS.Models.Shared.Enums.ItemReceipt;
using OMS.Models.Shared.Item.SellingItem;

namespace OMS.Domain.Models.ItemReceipt.PrintPreview;

public class ItemReceiptPrintPreviewInputModel
{
	public ItemReceiptType Type { get; set; }
	public long? Id { get; set; }
	public IList<ItemReceiptItemModel> ReceiptItems { get; set; }
	public DateTime? Date { get; set; }
	public IList<SellingItemModel> Items { get; set; }
	public string ItemReceiptUniqueId { get; set; }
	public string ItemReceiptUniqueIdInt { get; set; }
	public ItemReceiptLabelPrintType PrintType { get; set; }
}
