/*
 * Describes one row of a bulk item creation: naming and parent, pricing levels and costs, SKU and
 * barcodes, accounts, unit of measure with case and pallet dimensions, vendor, classification ids,
 * variant lists, custom fields and tracking flags. All scalar values except IsHeaderItem are
 * nullable, so a row can leave a field unset rather than sending zero or false.
 * BulkCreateItemsProgressBarModel carries a list of these rows.
 */
using OMS.Models.Shared.CartonCBMRules;
using OMS.Models.Shared.Dictionaries.CustomDictionary;
using OMS.Models.Shared.Dictionaries.CustomField;
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Enums.Item;

namespace OMS.Models.Shared.Item.Item.Params;

public class BulkCreateItemsModel
{
    public long? Id { get; set; }
    public string ItemName { get; set; }
    public string ItemImageLink { get; set; }
    /// <summary>
    /// The parent can be given as a name, an id or both; nothing in this class decides which one
    /// wins.
    /// </summary>
    public string ParentItemName { get; set; }
    public long? ParentItemId { get; set; }
    public string Description { get; set; }
    public string SecondaryDescription { get; set; }
    public string Keywords { get; set; }
    public long? ImageId { get; set; }
    public IList<long> ScanLogIds { get; set; }
    public decimal? Rate { get; set; }
    public decimal? PriceLevelB { get; set; }
    public decimal? PriceLevelC { get; set; }
    public string Sku { get; set; }
    public string Barcode { get; set; }
    public string ManufacturingSKU { get; set; }
    public decimal? SafetyStock { get; set; }
    public bool? StockItem { get; set; }
    public bool? CreatePoRequest { get; set; }
    /// <summary>
    /// The sync rule and the item to replace on sync are separate nullable values; nothing here
    /// requires one when the other is set.
    /// </summary>
    public ItemSyncRuleType? SyncItemAs { get; set; }
    public long? ReplaceOnSyncItemId { get; set; }
    public bool? IsDropShip { get; set; }
    public bool? Package { get; set; }
    public bool? RawMaterial { get; set; }
    public string TaxCode { get; set; }
    public decimal? ItemCost { get; set; }
    public decimal? ListCost { get; set; }
    public decimal? MSRP { get; set; }
    public long? DepartmentId { get; set; }
    public long? IncomeAccountId { get; set; }
    public long? AssetAccountId { get; set; }
    public long? SoldAccountId { get; set; }
    public long? UomSetId { get; set; }
    public long? LowestCaseUomId { get; set; }
    public decimal? LowestQtyInCase { get; set; }
    public decimal? Length { get; set; }
    public decimal? Width { get; set; }
    public decimal? Height { get; set; }
    public decimal? Weight { get; set; }
    public decimal? AdjustmentQty { get; set; }
    public decimal? PiecesPerUnit { get; set; }
    public decimal? UnitsPerCase { get; set; }
    public decimal? CaseLength { get; set; }
    public decimal? CaseWidth { get; set; }
    public decimal? CaseHeight { get; set; }
    public decimal? CaseWeight { get; set; }
    public decimal? CasePerPallet { get; set; }
    public decimal? SqFtPerCase { get; set; }
    public decimal? SqFtPerPallet { get; set; }
    public decimal? WeightPerPallet { get; set; }
    public bool? IsDefaultCaseRule { get; set; }
    public bool? RoundupCaseRule { get; set; }
    public bool? Orderable { get; set; }
    public long? VendorId { get; set; }
    public ItemType? ItemType { get; set; }
    public bool IsHeaderItem { get; set; }

    /// <summary>
    /// Classification is sent as plain id lists, while colors, sizes and dynamic items below are
    /// sent as id-and-name pairs.
    /// </summary>
    public List<long> BrandIds { get; set; }
    public List<long> CategoryIds { get; set; }
    public List<long> ItemClassIds { get; set; }

    public IList<NameDto> Colors { get; set; }
    public IList<NameDto> Sizes { get; set; }
    public IList<NameDto> DynamicItems { get; set; }
    public CreateQbItemAdditionalInfoModel AdditionalInfo { get; set; }
    public IList<CustomFieldValueModel> CustomFields { get; set; }
    public IList<CustomDictionaryItemDto> CustomDictionaries { get; set; }

    /// <summary>
    /// Nullable, so leaving a tracking flag null is distinct from setting it to false.
    /// </summary>
    public bool? Trackable { get; set; }
    public bool? LotNumbered { get; set; }

    /// <summary>
    /// Default is true
    /// </summary>
    public bool? MarkVendorAsPreferred { get; set; } = true;
}
