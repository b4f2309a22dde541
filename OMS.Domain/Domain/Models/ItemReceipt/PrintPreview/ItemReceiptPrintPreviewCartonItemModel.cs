/*
 * Extends the shared print-preview line for cartons with the ship orders, tags and brands to show,
 * plus units per case and total cases.
 */
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Dictionaries.Brand;
using OMS.Models.Shared.Notes;

namespace OMS.Domain.Models.ItemReceipt.PrintPreview;

public class ItemReceiptPrintPreviewCartonItemModel : ItemReceiptPrintPreviewItemModelBase
{
	public IList<NameDto> ShipOrders { get; set; }
	public NameDto ShipOrder { get; set; }
	public IList<TagModel> Tags { get; set; }
	public IList<BrandDto> Brands { get; set; }

	public decimal? UnitPerCases { get; set; }
	public decimal? TotalCases { get; set; }
}
