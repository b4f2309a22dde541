/*
 * Holds the fields that carton and item preview lines share. PrintReceipt starts true, so a line
 * prints unless it is cleared.
 */
namespace OMS.Domain.Models.ItemReceipt.PrintPreview;

public class ItemReceiptPrintPreviewItemModelBase
{
	public long ItemId { get; set; }
	public string Name { get; set; }
	public string Description { get; set; }
	public decimal Qty { get; set; }
	public int? ReceiptCount { get; set; }

	public bool PrintReceipt { get; set; } = true;
}
