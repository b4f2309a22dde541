/*
 * Holds an item's data in one flat shape: base uid identity, name and barcode, costs and three
 * price levels, and sync settings. It also holds chart-of-account, department and vendor links,
 * carton CBM rules, category, brand and class lists, image references and status flags. It
 * implements the category, brand and item-class UId relation interfaces. The only computed member
 * is ItemType, a typed view over the stored int Type.
 */
using System.ComponentModel.DataAnnotations;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.CartonCBMRules;
using OMS.Models.Shared.ChartOfAccount;
using OMS.Models.Shared.Dictionaries.Brand;
using OMS.Models.Shared.Interfaces;
using OMS.Models.Shared.Item.VendorItem;
using OMS.Shared.Common.Enums.Item;

namespace OMS.Models.Shared.Item.Item;

public class ArchiveItemDto : BaseUidDto, ICategoryUIdRelation, IBrandUIdRelation, IItemClassUIdRelation
{
    public string? Name { get; set; }
    public string? Description { get; set; }
    public string? ManufacturerPartNumber { get; set; }
    public string? Barcode { get; set; }
    /// <summary>
    /// ListCost is non-nullable and reads 0 when unset, while Cost and the three price levels read
    /// null.
    /// </summary>
    public decimal ListCost { get; set; }
    public decimal? Cost { get; set; }
    public decimal? PriceLevelA { get; set; }
    public decimal? PriceLevelB { get; set; }
    public decimal? PriceLevelC { get; set; }
    public long? ItemId { get; set; }
    /// <summary>
    /// SyncAs is a non-nullable enum, so when it is not set it holds the enum's 0 value.
    /// </summary>
    public ItemSyncRuleType SyncAs { get; set; }

    public ItemType? ItemType
    {
        // Reads Type as the enum: a Type of 2 yields (ItemType)2 and null yields null; the cast
        // does not check that the int is a defined member.
        get => Type.HasValue ? (ItemType)Type : null;
        // Setting ItemType writes its underlying int into Type, and null clears Type, so the two
        // always stay in step.
        set => Type = value.HasValue ? (int)value : null;
    }

    public int? Type { get; set; }

    /// <summary>
    /// Each account appears as an id plus a short-info object; nothing in the class ties them
    /// together, so either one may be set without the other.
    /// </summary>
    public long? IncomeChartOfAccountId { get; set; }

    public ChartOfAccountShortInfoDto? IncomeChartOfAccount { get; set; }

    public long? SoldChartOfAccountId { get; set; }

    public ChartOfAccountShortInfoDto? SoldChartOfAccount { get; set; }

    public long? AssetChartOfAccountId { get; set; }

    public ChartOfAccountShortInfoDto? AssetChartOfAccount { get; set; }

    public IList<CartonCBMRuleDto>? CartonCBMRules { get; set; }
    public long? DepartmentId { get; set; }
    public NameDto? Department { get; set; }

    public long? ReplaceOnSyncItemId { get; set; }

    public NameDto? ReplaceOnSyncItem { get; set; }

    public bool? CreatePoRequest { get; set; }

    public bool? SyncToQb { get; set; }
    public long? VendorId { get; set; }
    public LinkedItemVendorModel? AssignedVendor { get; set; }
    public bool? VendorPreferred { get; set; }
    public List<NameDescriptionDto>? Categories { get; set; }
    public List<BrandDto>? Brands { get; set; }
    public List<NameDescriptionDto>? ItemClasses { get; set; }
    public long? ImageId { get; set; }
    public string? ExternalImageLink { get; set; }

    // The department and the accounts as flat fields (name, type, code), and the item's flags.
    public string? DepartmentName { get; set; }
    public string? IncomeChartOfAccountName { get; set; }
    public int? IncomeChartOfAccountType { get; set; }
    public string? IncomeChartOfAccountCode { get; set; }
    public string? AssetChartOfAccountName { get; set; }
    public int? AssetChartOfAccountType { get; set; }
    public string? AssetChartOfAccountCode { get; set; }
    public string? SoldChartOfAccountName { get; set; }
    public int? SoldChartOfAccountType { get; set; }
    public string? SoldChartOfAccountCode { get; set; }
    public bool IsSelling { get; set; }
    public bool AllowSerialTracking { get; set; }
    public OMS.Shared.Common.Enums.EntityStatus Status { get; set; }
    public string? TemplateType { get; set; }
    public string? SizeType { get; set; }
    public bool IsAdvertised { get; set; }
    public bool IsDiscontinued { get; set; }
    public bool IsTaxable { get; set; }
    public bool AllowZeroSellingPrice { get; set; }
}
