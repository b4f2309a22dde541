/*
 * Carries the state of one scan into an item receipt. That is the target receipt, location,
 * pallet, item and scanned quantities, the raw search term, two log texts, and the item's unit,
 * image, part number and dimensions. Id is read through ItemReceipt and is null when no receipt is
 * set. It is excluded from JSON, so serialization does not write it and deserialization cannot set
 * it.
 */
using OMS.Domain.Models.Pallet;
using OMS.Models.Shared.InventoryLocation;
using OMS.Models.Shared.Item.SellingItem;

namespace OMS.Domain.Models.ItemReceipt;

public class ItemReceiptScanModel
{
	public ItemReceiptListItemModel ItemReceipt { get; set; }

	/// <summary>
	/// The id of the receipt being scanned into.
	/// </summary>
	[Newtonsoft.Json.JsonIgnore]
	public long? Id => ItemReceipt?.Id;
	public InventoryLocationListDto InventoryLocation { get; set; }
	public PalletListModel Pallet { get; set; }
	public SellingItemModel Item { get; set; }
	public decimal? ScannedQty { get; set; }
	public decimal? PiecesPerUnit { get; set; }
	public decimal? QtyCasePack { get; set; }
	public decimal? CasePack { get; set; }
	public DateTime? ExpirationDate { get; set; }
	public long? ItemReceiptItemId { get; set; }
	public string SearchTerm { get; set; }
	public string ExceptionLog { get; set; }
	public string SecondaryLog { get; set; }

	public long? UnitOfMeasureId { get; set; }
	public long? ImageId { get; set; }
	public string ManufacturerPartNumber { get; set; }
	public decimal? Length { get; set; }
	public decimal? Width { get; set; }
	public decimal? Height { get; set; }
	public decimal? ItemWeight { get; set; }
}
