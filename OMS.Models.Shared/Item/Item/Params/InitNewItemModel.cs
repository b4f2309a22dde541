/*
 * Holds the starting values for a new item: names and descriptions, barcode, price and costs,
 * price levels, image, type, classification ids, accounts, vendor, sync settings and carton CBM
 * rules. The three PriceLevel properties are read-only views over PriceLevels.
 */
using OMS.Models.Shared.CartonCBMRules;
using OMS.Models.Shared.Item.Pricing;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Item;

namespace OMS.Models.Shared.Item.Item.Params;

public class InitNewItemModel
{
    public string Name { get; set; }
    public string Description { get; set; }
    public string SecondaryDescription { get; set; }
    public string ManufacturerPartNumber { get; set; }
    public string Barcode { get; set; }
    public decimal? Price { get; set; }
    public decimal? Cost { get; set; }
    public decimal? ListCost { get; set; }
    public IList<ItemPriceLevelDto> PriceLevels { get; set; }

    /// <summary>
    /// Each level takes the selling price of the first PriceLevels entry with the matching type,
    /// and gives null if the list is null or has no match. For example, with type A at 10 and type
    /// B at 12, PriceLevelA is 10, PriceLevelB is 12 and PriceLevelC is null. The value is computed
    /// on every read, so later edits to PriceLevels show through.
    /// </summary>
    public decimal? PriceLevelA => PriceLevels?.FirstOrDefault(x => x.PriceLevelType == PriceLevelType.PriceLevelA)?.SellingPrice;
    public decimal? PriceLevelB => PriceLevels?.FirstOrDefault(x => x.PriceLevelType == PriceLevelType.PriceLevelB)?.SellingPrice;
    public decimal? PriceLevelC => PriceLevels?.FirstOrDefault(x => x.PriceLevelType == PriceLevelType.PriceLevelC)?.SellingPrice;
    public Guid? ArchiveItemId { get; set; }
    public long? ImageId { get; set; }
    public string ExternalImageLink { get; set; }
    public ItemType? ItemType { get; set; }
    public bool IsPosAdd { get; set; }

    /// <summary>
    /// Arrays of nullable longs, so an array may hold null entries as well as ids.
    /// </summary>
    public long?[] BrandIds { get; set; }
    public long?[] CategoryIds { get; set; }
    public long?[] ItemClassIds { get; set; }
    public long? DepartmentId { get; set; }
    public long? IncomeAccountId { get; set; }
    public long? ExpenseAccountId { get; set; }
    public long? AssetAccountId { get; set; }
    public bool CreatePoRequest { get; set; }
    public long? VendorId { get; set; }
    public bool VendorPreferred { get; set; }
    public bool NeedToGenerateSkuBarcode { get; set; }
    public ItemSyncRuleType SyncAs { get; set; }
    public bool? SyncToQb { get; set; }
    public long? ReplaceOnSyncItemId { get; set; }

    public IList<CartonCBMRuleDto> CartonCBMRules { get; set; }
}
