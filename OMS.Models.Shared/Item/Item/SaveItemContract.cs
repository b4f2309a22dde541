/*
 * Bundles everything a full item save sends in one request. It holds the item itself, then its
 * price levels, variations and dimensions, vendors, units of measure, related and substituted
 * items, settings and customers. It also carries warehouse settings, packages, carton CBM rules,
 * groups, barcodes, custom dictionaries and fields. Boolean flags steer how the save treats units
 * of measure, short saves and CBM rules. Each list defaults to null and each flag to false unless
 * the sender fills them.
 */
using OMS.Models.Shared.Base;
using OMS.Models.Shared.CartonCBMRules;
using OMS.Models.Shared.Dictionaries.CustomDictionary;
using OMS.Models.Shared.Dictionaries.CustomField;
using OMS.Models.Shared.Item.Barcode;
using OMS.Models.Shared.Item.ItemGroup;
using OMS.Models.Shared.Item.ItemRelatedItem;
using OMS.Models.Shared.Item.Packaging;
using OMS.Models.Shared.Item.Pricing;
using OMS.Models.Shared.Item.SubstitutedItem;
using OMS.Models.Shared.Item.VendorItem;
using OMS.Models.Shared.Warehouse;
using OMS.Shared.Common.Enums.Item;
using OMS.UnitOfMeasure.Models;

namespace OMS.Models.Shared.Item.Item;

public class SaveItemContract
{
    public ItemContract Item { get; set; }

    public IList<ItemPriceLevelContract> ItemPriceLevels { get; set; }

    public ItemVariationContract ItemVariations { get; set; }

    public ItemDimensionContract ItemDimension { get; set; }

    public IList<LinkedItemVendorModel> LinkedVendors { get; set; }

    public LinkedItemVendorModel AssignedVendor { get; set; }

    public IList<UnitOfMeasureSetMeasureDto> SetMeasures { get; set; }

    public IList<UnitOfMeasureSetMeasureItemCustomSettingDto> CustomSettings { get; set; }

    public ItemRelatedItemContract RelatedItems { get; set; }

    public ItemSubstitutedItemContract SubstitutedItems { get; set; }

    public ItemSettingsDto Settings { get; set; }

    /// <summary>
    /// Ids of customers to unlink, sent next to the LinkedCustomers list that stays linked.
    /// </summary>
    public IList<long> UnassignedCustomers { get; set; }

    public IList<ItemLinkedCustomerDto> LinkedCustomers { get; set; }

    public IList<WarehouseItemDto> WarehouseSettings { get; set; }

    public IList<ItemPackageItemDto> PackageItems { get; set; }

    public IList<CartonCBMRuleDto> CartonCBMRules { get; set; }

    public IList<ItemGroupItemDto> GroupItems { get; set; }

    public IList<ItemGroupCategoryDto> GroupCategories { get; set; }

    public IList<NameDescriptionDto> DynamicDictionaryItems { get; set; }

    /// <summary>
    /// These three flags are false unless the client sets them, so leaving one out turns off its
    /// step.
    /// </summary>
    public bool NeedToConvertUom { get; set; }

    public bool SaveShort { get; set; }

    public bool NeedToSaveCartonCBMRules { get; set; }

    public IList<ItemBarcodeDto> Barcodes { get; set; }

    /// <summary>
    /// Barcode ids to delete, sent beside the Barcodes list to add or keep.
    /// </summary>
    public IList<long> RemoveBarcodeIds { get; set; }

    public Guid? ArchiveItemId { get; set; }

    public IList<CustomDictionaryOrderValueModel> CustomDictionaries { get; set; }

    public IList<CustomFieldValueModel> CustomFields { get; set; }

    /// <summary>
    /// Enum choosing how the e-commerce safety stock change applies to child items.
    /// </summary>
    public ECommerceSafetyStockChildrenAction ECommerceSafetyStockChildrenAction { get; set; }
}
