/*
 * Extends the shared print-preview line with single-item label fields: barcode, SalePriceA, brand,
 * order number and part number.
 */
namespace OMS.Domain.Models.ItemReceipt.PrintPreview;

public class ItemReceiptPrintPreviewItemModel : ItemReceiptPrintPreviewItemModelBase
{
	public decimal? QtyPerUom { get; set; }
	public string Barcode { get; set; }
	public decimal? SalePriceA { get; set; }
	public string Brand { get; set; }
	public string PurchaseOrderNumber { get; set; }
	public string ManufacturerPartNumber { get; set; }
}
