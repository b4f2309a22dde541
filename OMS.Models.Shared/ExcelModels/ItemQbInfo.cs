/*
 * Holds one item upload row, keeping both the text read for a reference and, in a separate
 * property, its resolved object. For example, VendorName sits next to Vendor (a NameDto),
 * BrandNames next to a list of BrandDto, and the account names next to ChartOfAccountShortInfoDto
 * values. The type implements IUnitOfMeasured and ICustomColumnsInfoModel. Most flags are bool?,
 * and MarkVendorAsPreferred and Orderable start as true. CustomFields and CustomDictionaries start
 * as empty collections; the other lists and CustomColumns start as null. Properties marked
 * JsonIgnore are left out when Newtonsoft.Json serializes the row.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.ChartOfAccount;
using OMS.Models.Shared.Dictionaries.Brand;
using OMS.Models.Shared.Dictionaries.CustomDictionary;
using OMS.Models.Shared.Dictionaries.CustomField;
using OMS.Shared.Common.Enums.Item;
using OMS.Shared.Common.Interfaces;
using OMS.UnitOfMeasure.Models;

namespace OMS.Models.Shared.ExcelModels;

public class ItemQbInfo : IUnitOfMeasured, ICustomColumnsInfoModel
{
    public long? ItemId { get; set; }
    public string UPC { get; set; }
    public bool UPCNotOriginal { get; set; }
    public string SKU { get; set; }
    public string ImageLink { get; set; }
    public bool SKUNotOriginal { get; set; }
    public string ItemName { get; set; }
    public string ParentItemName { get; set; }
    public long? ParentItemId { get; set; }
    public string Description { get; set; }

    public string ItemClassNames { get; set; }
    /// <summary>
    /// No initializer, so this stays null until assigned. The same holds for Brands, Categories and
    /// the Colors, Sizes and DynamicItems lists.
    /// </summary>
    public List<NameDescriptionDto> ItemClasses { get; set; }

    public string DepartmentName { get; set; }
    public NameDto Department { get; set; }

    public string BrandNames { get; set; }
    public List<BrandDto> Brands { get; set; }

    public string CategoryNames { get; set; }
    public List<Models.Shared.Dictionaries.Category.CategoryDto> Categories { get; set; }

    public string VendorName { get; set; }
    public NameDto Vendor { get; set; }

    public string ManufacturingSku { get; set; }

    public decimal? SafetyStock { get; set; }
    /// <summary>
    /// Defaults to true, whereas the matching plain bool in ExcelResultAfterImportInfo defaults to
    /// false.
    /// </summary>
    public bool? MarkVendorAsPreferred { get; set; } = true;
    public bool? Orderable { get; set; } = true;

    public bool? StockItem { get; set; }
    public bool? CreatePoRequest { get; set; }
    public ItemSyncRuleType? SyncItemAs { get; set; }

    /// <summary>
    /// The raw name is held here; ReplaceOnSyncItem below holds the resolved NameDto. Nothing keeps
    /// the two in step.
    /// </summary>
    public string ReplaceOnSyncItemName { get; set; }

    public NameDto ReplaceOnSyncItem { get; set; }
    public bool? IsDropShip { get; set; }
    public bool? Package { get; set; }
    public bool? RawMaterial { get; set; }

    public decimal? ItemCost { get; set; }
    public decimal? ListCost { get; set; }
    public decimal? MSRP { get; set; }
    public decimal? PriceLevelA { get; set; }
    public decimal? PriceLevelB { get; set; }
    public decimal? PriceLevelC { get; set; }
    public string TaxCode { get; set; }

    /// <summary>
    /// The id and the UnitOfMeasureDto are set independently, so changing one does not update the
    /// other.
    /// </summary>
    public long? UnitOfMeasureId { get; set; }

    public UnitOfMeasureDto UnitOfMeasure { get; set; }

    /// <summary>
    /// JsonIgnore keeps this out of Newtonsoft.Json output and input, so its value does not survive
    /// a JSON round trip of the row.
    /// </summary>
    [JsonIgnore]
    public long? OriginUomSetId { get; set; }

    public long? UomSetId { get; set; }
    public string UomSet { get; set; }
    /// <summary>
    /// LowestCaseUomId and LowestCaseUom hold the id and the name of the same unit separately.
    /// </summary>
    public long? LowestCaseUomId { get; set; }
    public string LowestCaseUom { get; set; }
    public decimal? LowestQtyInCase { get; set; }
    public decimal? Height { get; set; }
    public decimal? Length { get; set; }
    public decimal? Width { get; set; }
    public decimal? Weight { get; set; }
    public decimal? Adjustment { get; set; }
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
    /// <summary>
    /// Each attribute has three forms: a list of NameDto, a text value (ColorValues), and a single
    /// JsonIgnore name (ColorName). Sizes and DynamicItems follow the same pattern.
    /// </summary>
    public IList<NameDto> Colors { get; set; }
    public string ColorValues { get; set; }
    public IList<NameDto> Sizes { get; set; }
    public string SizeValues { get; set; }
    public IList<NameDto> DynamicItems { get; set; }
    public string DynamicItemValues { get; set; }

    public string AssetAccountName { get; set; }
    public ChartOfAccountShortInfoDto AssetAccount { get; set; }

    public string IncomeAccountName { get; set; }
    public ChartOfAccountShortInfoDto IncomeAccount { get; set; }

    public string COGSAccountName { get; set; }
    /// <summary>
    /// Declared next to COGSAccountName; nothing in this type links the two.
    /// </summary>
    public ChartOfAccountShortInfoDto SoldAccount { get; set; }

    public ItemType? ItemType { get; set; }

    public bool Error { get; set; }
    public string ErrorReason { get; set; }

    public string Keywords { get; set; }

    public Dictionary<string, string> CustomColumns { get; set; }
    /// <summary>
    /// Both are nullable, so null means not given.
    /// </summary>
    public bool? SerializedItem { get; set; }
    public bool? LotNumbered { get; set; }
    [JsonIgnore]
    public string ColorName { get; set; }
    [JsonIgnore]
    public string SizeName { get; set; }
    [JsonIgnore]
    public string DynamicItemName { get; set; }
    public IList<CustomFieldValueModel> CustomFields { get; set; } = [];

    public IList<CustomDictionaryItemDto> CustomDictionaries { get; set; } = [];

    // Read by the QB upload panel under the names of its spreadsheet columns ("Name", "Brand",
    // "Category", "Item Class"); the parser stores them in the properties above.
    public string Name => ItemName;
    /// <summary>
    /// These getters have no setters and store nothing of their own. They return the current
    /// BrandNames, CategoryNames and ItemClassNames, so to change them, assign those properties.
    /// Newtonsoft.Json writes them but cannot set them on read.
    /// </summary>
    public string Brand => BrandNames;
    public string Category => CategoryNames;
    public string ItemClass => ItemClassNames;

    /// <summary>
    /// Not nullable, so an item that never sets it holds the enum's zero value.
    /// </summary>
    public OMS.Shared.Common.Enums.Dictionaries.CategoryRelationshipType CategoryRelationshipType { get; set; }

    /// <summary>
    /// The item the row was linked to once the upload created or found it.
    /// </summary>
    public OMS.Models.Shared.Item.SellingItem.SellingItemAdvancedInfoModel ItemInfoModel { get; set; }
}
