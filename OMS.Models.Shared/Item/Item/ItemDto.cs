/*
 * Carries one item's full record between layers: pricing, costs, stock levels, chart-of-account
 * links, unit-of-measure settings, sync flags, e-commerce stock rules and related collections. The
 * default constructor creates only the Brands and Categories lists. The copy constructor builds on
 * it and then overwrites every settable property by reflection, so the copy and its source share
 * all lists and nested objects. Several id properties carry JsonIgnore, so Newtonsoft.Json neither
 * writes nor reads them, and their values are lost in any JSON round trip. ToString gives the
 * item's Name.
 */
using System;
using System.Collections.Generic;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.CartonCBMRules;
using OMS.Models.Shared.ChartOfAccount;
using OMS.Models.Shared.Dictionaries.Brand;
using OMS.Models.Shared.Dictionaries.CustomDictionary;
using OMS.Models.Shared.Dictionaries.CustomField;
using OMS.Models.Shared.Dictionaries.Dimension;
using OMS.Models.Shared.Dictionaries.ItemMasterSettings;
using OMS.Models.Shared.Interfaces;
using OMS.Models.Shared.Interfaces.DynamicDictionary;
using OMS.Models.Shared.Item.Barcode;
using OMS.Models.Shared.Item.ItemRelatedItem;
using OMS.Models.Shared.Item.Packaging;
using OMS.Models.Shared.Item.Pricing;
using OMS.Models.Shared.Item.SubstitutedItem;
using OMS.Models.Shared.Item.VendorItem;
using OMS.Models.Shared.Taxes;
using OMS.Shared.Common.Discount.Data.Enums;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Item;
using OMS.Shared.Common.Enums.Settings;
using OMS.UnitOfMeasure.Models;
using Newtonsoft.Json;
namespace OMS.Models.Shared.Item.Item
{
    /// <summary>
    /// Each linked record is kept twice, as a nullable id and as a nested object (for example
    /// IncomeChartOfAccountId and IncomeChartOfAccount); nothing in this type keeps the two in
    /// step.
    /// </summary>
    public class ItemDto : BaseDto, ICategoryRelation, IBrandRelation, IItemClassRelation, IDynamicDictionaryItemRelation, IContainsCustomDictionary, IContainsCustomFields
    {
        /// <summary>
        /// Only Brands and Categories start as empty lists; Sizes, Colors, ItemClasses,
        /// DynamicDictionaryItems, Dimensions and every IList property stay null until assigned.
        /// </summary>
        public ItemDto()
        {
            Brands = new List<BrandDto>();
            Categories = new List<NameDescriptionDto>();
        }

        /// <summary>
        /// A copy of the item: every readable and writable property is taken over (collections and
        /// nested objects are shared, not copied).
        /// </summary>
        public ItemDto(ItemDto source) : this()
        {
            // GetProperties also returns the public properties inherited from BaseDto, so those
            // are copied as well; source must not be null, because GetValue on a null target
            // throws for instance properties.
            foreach (var property in typeof(ItemDto).GetProperties())
            {
                // Get-only and set-only properties are skipped, and so are indexers, which would
                // need index arguments in GetValue and SetValue.
                if (property.CanRead && property.CanWrite && property.GetIndexParameters().Length == 0)
                {
                    // This runs after this(), so the empty Brands and Categories lists and the
                    // initializer defaults are replaced by the source's values, which may be null;
                    // where a subclass overrides a virtual property such as IsParent, the call
                    // goes through the override.
                    property.SetValue(this, property.GetValue(source));
                }
            }
        }

        /// <summary>
        /// The item's master id, the same on every system the item is stored in.
        /// </summary>
        public Guid? Guid { get; set; }

        public ItemType Type { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public string SecondaryDescription { get; set; }
        public DefaultItemDescriptionType DefaultDescriptionType { get; set; }
        public string InternalNote { get; set; }
        public long? IncomeChartOfAccountId { get; set; }
        public ChartOfAccountShortInfoDto IncomeChartOfAccount { get; set; }

        public long? SoldChartOfAccountId { get; set; }
        public ChartOfAccountShortInfoDto SoldChartOfAccount { get; set; }

        public long? AssetChartOfAccountId { get; set; }
        public ChartOfAccountShortInfoDto AssetChartOfAccount { get; set; }

        public long? DepartmentId { get; set; }
        public NameDto Department { get; set; }
        public long? VendorId { get; set; }

        public decimal? SafetyStock { get; set; }
        public decimal? ReFillStockQty { get; set; }
        public decimal? ReplenishmentQty { get; set; }
        public PrintBarCodeForItemType? PrintBarCode { get; set; }

        public SafetyStockPoRequestScope? SafetyStockPoRequestScope { get; set; }

        public bool IsRawMaterial { get; set; }

        public decimal? ItemCost { get; set; }
        public decimal? ListCost { get; set; }
        public decimal? LandedCost { get; set; }
        public decimal? LastLandedCost { get; set; }

        public decimal? MSRP { get; set; }
        public int? LeadTime { get; set; }

        /// <summary>
        /// Unlike the other cost fields, AvgCost is not nullable, so an item with no average cost
        /// reads as 0.
        /// </summary>
        public decimal AvgCost { get; set; }

        public decimal? SalesPrice { get; set; }

        /// <summary>
        /// DiscountPriceFrom and DiscountPriceTo are both nullable, so either end of the discount
        /// window may be open.
        /// </summary>
        public DateTime? DiscountPriceFrom { get; set; }

        public DateTime? DiscountPriceTo { get; set; }

        public decimal? DiscountPrice { get; set; }

        public DiscountType DiscountPriceType { get; set; }

        public string ManufacturerPartNumber { get; set; }
        public decimal? OnHand { get; set; }

        public long? TaxCodeId { get; set; }
        public TaxCodeDto TaxCode { get; set; }


        public virtual bool IsParent { get; set; }
        public bool IsPackage { get; set; }
        public bool LineProduction { get; set; }
        public virtual long? ParentId { get; set; }
        public virtual ParentItemDto ParentItem { get; set; }
        public bool IsDimensionItem { get; set; }
        /// <summary>
        /// MaxChildLevel and NestedLevel are plain ints, and they default to 0 when never set.
        /// </summary>
        public int MaxChildLevel { get; set; }
        public int NestedLevel { get; set; }
        public bool IsInUse { get; set; }
        public bool HasProductionRequests { get; set; }
        public bool IsAssemblyIsUse { get; set; }
        public long? ReplaceOnSyncItemId { get; set; }
        public IList<DimensionDto> Dimensions { get; set; }
        public long? UnitOfMeasureSetId { get; set; }
        public UnitOfMeasureSetShortDto UnitOfMeasureSet { get; set; }

        /// <summary>
        /// Because of JsonIgnore this id is left out of JSON output, and a value in incoming JSON
        /// is not applied.
        /// </summary>
        [JsonIgnore]
        public long? UnitOfMeasureId { get; set; }

        [JsonIgnore]
        public long? UnitOfMeasureDefaultMeasureSettingId { get; set; }
        /// <summary>
        /// Unlike the ids around it, this id has no JsonIgnore and is serialized.
        /// </summary>
        public long? UnitOfMeasureDisplayRateId { get; set; }

        [JsonIgnore]
        public long? SellingCartonForPriceLevelId { get; set; }
        /// <summary>
        /// SellingCartonForPriceLevel is serialized, while its id SellingCartonForPriceLevelId is
        /// not.
        /// </summary>
        public CartonCBMRuleDto SellingCartonForPriceLevel { get; set; }

        public bool AlwaysShowUnitOfMeasurePopup { get; set; }
        public bool AlwaysShowUnitOfMeasurePopupOnPo { get; set; }
        [JsonIgnore]
        public long? WorkOrderTemplateId { get; set; }
        public NameDto WorkOrderTemplate { get; set; }
        public bool UseSKUForItems { get; set; }
        public bool DeleteIsDisabled { get; set; }
        public bool IsInactive { get; set; }
        public bool IsMisc { get; set; }
        public bool IsHeader { get; set; }
        public bool? CreatePoRequest { get; set; }

        public ItemSyncRuleType? SyncAs { get; set; }


        public IList<ItemRelatedItemDto> RelatedItems { get; set; }
        public IList<ItemSubstitutedItemDto> SubstitutedItems { get; set; }

        public bool IsRoundUpEnabled { get; set; }

        public IList<UnitOfMeasureSetMeasureDto> SetMeasures { get; set; }

        public IList<UnitOfMeasureSetMeasureItemCustomSettingDto> SetMeasureItemCustomSettings { get; set; }

        public AcknowledgementType AcknowledgementType { get; set; }

        public UnitOfMeasureDto SalesPriceUnitOfMeasure { get; set; }

        [JsonIgnore]
        public long? SalesPriceUnitOfMeasureId { get; set; }
        public UnitOfMeasureDto InventoryUnitOfMeasure { get; set; }

        [JsonIgnore]
        public long? InventoryUnitOfMeasureId { get; set; }

        /// <summary>
        /// BaseUnitOfMeasureId is serialized, unlike SalesPriceUnitOfMeasureId and
        /// InventoryUnitOfMeasureId.
        /// </summary>
        public long? BaseUnitOfMeasureId { get; set; }

        public bool OverrideVendorMarkup { get; set; }
        public bool IsDimensionSet { get; set; }
        public bool IsAssemblySet { get; set; }
        public bool PurchaseInSoUom { get; set; }
        public bool UseListCostPercent { get; set; }
        public bool? ShareVendorListCost { get; set; }
        public long? ImageId { get; set; }
        public string ImageName { get; set; }
        public string ExternalImageLink { get; set; }
        /// <summary>
        /// This initializer matches bool's default, so it does not change the value.
        /// </summary>
        public bool Orderable { get; set; } = false;
        public bool StockItem { get; set; }

        public bool ExcludeFromSafetyStockNotifications { get; set; }

        public IList<ItemPackageItemDto> PackageItems { get; set; }
        public IList<ItemPriceLevelDto> ItemPriceLevels { get; set; }
        public IList<ItemBarcodeDto> ItemBarcodes { get; set; }

        /// <summary>
        /// Newtonsoft.Json builds the object with the default constructor and sets only the keys
        /// that are present, so a payload that leaves out this flag, SyncGeneratedBarcodes or
        /// UseSourceBarcodesOnly gets true.
        /// </summary>
        public bool CreateInOtherSystems { get; set; } = true;

        public bool SyncGeneratedBarcodes { get; set; } = true;

        public bool UseSourceBarcodesOnly { get; set; } = true;
        public List<NameDescriptionDto> Sizes { get; set; }
        public List<NameDescriptionDto> Colors { get; set; }
        public List<BrandDto> Brands { get; set; }
        public List<NameDescriptionDto> DynamicDictionaryItems { get; set; }
        public List<NameDescriptionDto> Categories { get; set; }
        public List<NameDescriptionDto> ItemClasses { get; set; }
        public IList<CartonCBMRuleDto> CartonCBMRules { get; set; }
        public bool CreateAsInventoryInOtherSystems { get; set; }
        public MergeMode MergePurchaseOrderRequestsToPurchaseOrderMode { get; set; }

        public bool FastProductionFlow { get; set; }
        public bool Trackable { get; set; }
        public bool LotNumberedItem { get; set; }
        public bool LotNumberedExpirationDateItem { get; set; }
        /// <summary>
        /// This uses the same DiscountType enum as DiscountPriceType, paired with the nullable
        /// ECommerceSyncStockValue.
        /// </summary>
        public DiscountType ECommerceSyncStockType { get; set; }
        public decimal? ECommerceSyncStockValue { get; set; }
        public bool ECommerceCheckSafetyStock { get; set; }
        public decimal? ECommerceBelowSafetyStockSyncValue { get; set; }
        public bool ApplyECommerceSafetyStockToChildren { get; set; }
        public long? ECommerceSafetyStockManagedByParentItemId { get; set; }
        public string ECommerceSafetyStockManagedByParentItemName { get; set; }
        public bool DoNotAssignVendorWhenPurchasingOrComparison { get; set; }
        public bool DoNotShowOnPointOfSale { get; set; }
        public bool AlwaysMakeNewOnPointOfSale { get; set; }
        public bool ShowItemSelectionOnItemDetails { get; set; }
        public bool ItemSelectionOnItemDetailsIsRequired { get; set; }
        /// <summary>
        /// This is true by default, like CreateInOtherSystems, so a new or deserialized item
        /// without the key gets true.
        /// </summary>
        public bool ShowSingleOnShippingSchedule { get; set; } = true;
        public bool Synced { get; set; }
        public long? OriginalId { get; set; }
        public bool UseForReplaceOnSync { get; set; }

        public string Keywords { get; set; }

        public LinkedItemVendorModel AssignedVendor { get; set; }
        public IList<CustomDictionaryOrderValueModel> CustomDictionaries { get; set; }
        public IList<CustomFieldValueModel> CustomFields { get; set; }
        public long? ItemMasterSettingId { get; set; }
        public ItemMasterSettingDto ItemMasterSetting { get; set; }

        /// <summary>
        /// This returns Name, so it is null when Name is unset.
        /// </summary>
        public override string ToString() => Name;
    }
}
