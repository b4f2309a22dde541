/*
 * Item request and result shapes: bulk edit and bulk pricing requests, brand, customer and
 * package-rule assignments, history and list rows, price views, label rows and counters. Most
 * types are plain property bags. A few derive values on each read: the per-type total in
 * ItemCounters, the discounted FinalCost and review text on ItemLinkedCustomerDto, the unit
 * abbreviation on AllocatedItemOrdersInfoDto, and the barcode fallback on
 * ItemProductionAssemblyLabelDto. Newtonsoft.Json skips members marked JsonIgnore both when
 * writing and when reading JSON. So ids such as UnitOfMeasureId or SourceId stay on the object in
 * memory only, and where a resolved object sits beside them, that object is what is sent.
 */
using Newtonsoft.Json;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.CartonCBMRules;
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.CustomerItem;
using OMS.Models.Shared.Dictionaries.Brand;
using OMS.Models.Shared.Filter.Item;
using OMS.Models.Shared.Interfaces;
using OMS.Models.Shared.Item.Packaging;
using OMS.Models.Shared.Item.Pricing;
using OMS.Models.Shared.Pricing;
using OMS.Models.Shared.Warehouse;
using OMS.Shared.Common.Discount.Data.Enums;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Item;
using OMS.Shared.Common.Enums.Reports;
using OMS.Shared.Common.Enums.Settings;
using OMS.Shared.Common.Models;
using OMS.UnitOfMeasure.Models;

namespace OMS.Models.Shared.Item
{
    /// <summary>
    /// Order row for an item: status code, display colour and text, and a quantity expressed in the
    /// unit given by UnitOfMeasureId and UnitOfMeasure.
    /// </summary>
    public class AllocatedItemOrdersInfoDto : NameDto, IUnitOfMeasured, IUomQty, IUomObject
    {
        public int? Status { get; set; }

        public string StatusColor { get; set; }

        public string StatusValue { get; set; }

        public decimal Qty { get; set; }

        public long? UnitOfMeasureId { get; set; }

        public UnitOfMeasureDto UnitOfMeasure { get; set; }

        /// <summary>
        /// Derived on each read rather than stored; it is null when UnitOfMeasure is null,
        /// otherwise that unit's abbreviation.
        /// </summary>
        public string UnitOfMeasureName => UnitOfMeasure?.Abbreviation;
    }

    /// <summary>
    /// Lists of ids to link in one request: items on one side, brands, categories and item classes
    /// on the other, plus an optional department and split carrier.
    /// </summary>
    public class AssignBrandAndCategoriesModel
    {
        public IList<long> ItemIds { get; set; }

        public IList<long> BrandIds { get; set; }

        public IList<long> CategoryIds { get; set; }

        public IList<long> ItemClassIds { get; set; }

        public long? DepartmentId { get; set; }

        public long? SplitCarrierId { get; set; }
    }

    public class AssignItemPackageRuleModel : IdsModel
    {
        public ItemPackageItemDto PackageItem { get; set; }
    }

    public class AvailableToReplaceOnSyncItemModel : NameDto
    {
        public string Description { get; set; }
    }

    /// <summary>
    /// Customers to assign to items, where the items come either as explicit ids or as a bulk price
    /// filter; both members are carried side by side.
    /// </summary>
    public class BulkAssignCustomersToItemsModel
    {
        public IList<long> ItemIds { get; set; }

        public BulkPriceUpdateFilter Filter { get; set; }

        public IList<long> CustomerIds { get; set; }

        /// <summary>
        /// Two discount settings travel together, a "based" one and a "custom" one, each made of a
        /// type, an optional amount and an Add flag.
        /// </summary>
        public DiscountType DiscountTypeBased { get; set; }

        public decimal? DiscountBased { get; set; }

        public bool AddDiscountBased { get; set; }

        public DiscountType DiscountTypeCustom { get; set; }

        public decimal? DiscountCustom { get; set; }

        public bool AddDiscountCustom { get; set; }

        public PriceLevelType PriceLevel { get; set; }

        /// <summary>
        /// Margin settings for the customer price: the base to start from, an optional margin value
        /// read according to MarginType, and optional rounding with its option.
        /// </summary>
        public PriceBaseEx? CustomerPriceBase { get; set; }

        public decimal? Margin { get; set; }

        public DiscountType MarginType { get; set; }


        public bool SaveAsFixed { get; set; }

        public bool Roundup { get; set; }

        public RoundupOption? RoundupOption { get; set; }
    }

    public class BulkAssignItemCustomPriceModel
    {
        public long ItemId { get; set; }

        public decimal Price { get; set; }
    }

    public class BulkDeleteItemsModel : IdsModel
    {
        public Guid ActionIdentifier { get; set; }
    }

    /// <summary>
    /// Values shared by every item in ItemIds. Many nullable values come with an Apply flag beside
    /// them, while the nullable bool members carry no flag of their own.
    /// </summary>
    public class BulkItemUpdateModel
    {
        public IList<long> ItemIds { get; set; }

        /// <summary>
        /// Per-item values, each keyed by its own ItemId, sent next to the shared values above.
        /// </summary>
        public IList<BulkItemUpdateValueModel> ItemValues { get; set; }

        public decimal? SafetyStock { get; set; }

        public bool ApplySafetyStock { get; set; }

        public decimal? ListCost { get; set; }

        public bool ApplyListCost { get; set; }

        public decimal? MSRP { get; set; }

        public bool ApplyMSRP { get; set; }

        public long? TaxCodeId { get; set; }

        public bool ApplyTaxCode { get; set; }

        public bool? OverrideVendorMarkup { get; set; }

        public bool? UseListCostPercent { get; set; }

        public bool? PurchaseInSoUom { get; set; }

        public decimal? DiscountPrice { get; set; }

        public DiscountType DiscountType { get; set; }

        public bool ApplyDiscount { get; set; }

        /// <summary>
        /// The discount date range has its own flag, ApplyDiscountPriceDateRange, separate from
        /// ApplyDiscount.
        /// </summary>
        public DateTime? DiscountPriceFrom { get; set; }

        public DateTime? DiscountPriceTo { get; set; }

        public bool ApplyDiscountPriceDateRange { get; set; }

        public bool? Orderable { get; set; }

        public bool? RequireCustomerAcknowledgment { get; set; }

        public long? ReplaceOnSyncItemId { get; set; }

        public long? DutyId { get; set; }

        public bool ApplyDuty { get; set; }

        public long? TariffId { get; set; }

        public bool ApplyTariff { get; set; }

        public string InternalNote { get; set; }

        public bool ApplyInternalNote { get; set; }

        public bool? LotNumberedItem { get; set; }

        public bool? LotNumberedExpirationDateItem { get; set; }
    }

    /// <summary>
    /// One item's row in BulkItemUpdateModel.ItemValues; each value is nullable.
    /// </summary>
    public class BulkItemUpdateValueModel
    {
        public long ItemId { get; set; }

        public decimal? ListCost { get; set; }

        public decimal? MSRP { get; set; }

        /// <summary>
        /// The price written by a bulk price update of the kind it is sent with.
        /// </summary>
        public decimal? Price { get; set; }
    }

    /// <summary>
    /// Items to save in a bulk price update, with an optional customer and an optional history
    /// source type and source id.
    /// </summary>
    public class BulkPriceUpdateItemListModel
    {
        public IList<BulkPriceUpdateItemDto> Items { get; set; }

        public long? CustomerId { get; set; }

        public bool IsItemListSave { get; set; }

        public ItemSellingPriceHistorySourceType? SourceType { get; set; }

        public long? SourceId { get; set; }
    }

    /// <summary>
    /// Bulk pricing request for three price levels, A, B and C. Each level carries the same
    /// settings: value, price base, margin type, save-as-fixed, rounding with option, and a
    /// discount with type and Add flag.
    /// </summary>
    public class BulkPriceUpdateItemPricingDto
    {
        public BulkPriceUpdateFilter Filter { get; set; }

        public decimal? Discount { get; set; }

        public DiscountType DiscountPriceType { get; set; }

        /// <summary>
        /// The date range is virtual, so a derived type can override how it is stored or read.
        /// </summary>
        public virtual DateTime? DiscountPriceFrom { get; set; }

        public virtual DateTime? DiscountPriceTo { get; set; }

        public decimal? PriceValueA { get; set; }

        public PriceBaseEx? PriceBaseA { get; set; }

        public DiscountType MarginTypeA { get; set; }

        public bool SaveAsFixedA { get; set; }

        public bool RoundupA { get; set; }

        public RoundupOption? RoundupOptionA { get; set; }

        public DiscountType DiscountTypeA { get; set; }

        public decimal? DiscountA { get; set; }

        public bool AddDiscountA { get; set; }

        public decimal? PriceValueB { get; set; }

        public DiscountType MarginTypeB { get; set; }

        public bool SaveAsFixedB { get; set; }

        public bool RoundupB { get; set; }

        public RoundupOption? RoundupOptionB { get; set; }

        public DiscountType DiscountTypeB { get; set; }

        public PriceBaseEx? PriceBaseB { get; set; }

        public decimal? DiscountB { get; set; }

        public bool AddDiscountB { get; set; }

        public decimal? PriceValueC { get; set; }

        public DiscountType MarginTypeC { get; set; }

        public bool SaveAsFixedC { get; set; }

        public PriceBaseEx? PriceBaseC { get; set; }

        public RoundupOption? RoundupOptionC { get; set; }

        public DiscountType DiscountTypeC { get; set; }

        public bool RoundupC { get; set; }

        public decimal? DiscountC { get; set; }

        public bool AddDiscountC { get; set; }

        /// <summary>
        /// Entries are nullable, so the list can hold a null id next to real warehouse ids.
        /// </summary>
        public IList<long?> WarehouseIds { get; set; }
    }

    /// <summary>
    /// Stock check request for one item: the quantity is read in the unit given by UnitOfMeasureId,
    /// plus a machine name and description text.
    /// </summary>
    public class CheckStockItemModel
    {
        public long ItemId { get; set; }

        public decimal Qty { get; set; }

        public long? UnitOfMeasureId { get; set; }

        public string MachineName { get; set; }

        public string Desctiption { get; set; }
    }

    /// <summary>
    /// Cost history row. Of the source members only Source, an id-and-name pair, is serialized;
    /// SourceId, SourceName, SourceType, EntityId, EntityType and UnitOfMeasureId are JsonIgnore.
    /// </summary>
    public class CostHistoryListItemDto : BaseDto, OMS.UnitOfMeasure.Models.Item.IUomItemListCostHistory, IUomObject
    {
        public DateTime CreateDate { get; set; }

        public long ItemId { get; set; }

        public string ItemCode { get; set; }

        public decimal? ListCost { get; set; }

        public string User { get; set; }

        [JsonIgnore]
        public long? EntityId { get; set; }

        [JsonIgnore]
        public BusinessObjectType EntityType { get; set; }

        public NameDto Source { get; set; }

        [JsonIgnore]
        public long? SourceId { get; set; }

        [JsonIgnore]
        public string SourceName { get; set; }

        [JsonIgnore]
        public BusinessObjectType SourceType { get; set; }

        [JsonIgnore]
        public long? UnitOfMeasureId { get; set; }
    }

    public class CreateItemRequestModel
    {
        public long ItemId { get; set; }

        public string Name { get; set; }

        public string Description { get; set; }

        public decimal? Qty { get; set; }

        public string UnitOfMeasureName { get; set; }
    }

    public class CustomerCreditSalesHistoryTotalsDto
    {
        public int AttentionQty { get; set; }

        public CustomerCreditSalesHistoryTotalsDto() { }
    }

    public class DamagedItemModel : BaseDto
    {
        public decimal? Qty { get; set; }

        public NameDto DamageType { get; set; }
    }

    /// <summary>
    /// Which damaged quantities to load: those of the given inventory count rows, narrowed to one
    /// selling item when SaleItemId is set.
    /// </summary>
    public class LoadDamagedItemsModel
    {
        public IList<long> InventoryCountItemIds { get; set; }

        public long? SaleItemId { get; set; }
    }

    public class ExpenseItemDto : NameDto
    {
        public string Description { get; set; }

        public bool IsSelected { get; set; }

        public long? LinkedExpenseId { get; set; }
    }

    /// <summary>
    /// Invoice line history row. UnitOfMeasureId is JsonIgnore, while the resolved UnitOfMeasure is
    /// serialized.
    /// </summary>
    public class InvoiceItemListHistoryDto : NameDto, IUnitOfMeasured, IUomRateQty, IUomObject
    {
        public long OrderItemId { get; set; }

        public string CustomerName { get; set; }

        public DateTime Date { get; set; }

        public long ItemId { get; set; }

        public string ItemName { get; set; }

        public decimal Qty { get; set; }

        public decimal Rate { get; set; }

        public decimal? LastInvoiceRate { get; set; }

        public decimal Amount { get; set; }
        [JsonIgnore]
        public long? UnitOfMeasureId { get; set; }

        public UnitOfMeasureDto UnitOfMeasure { get; set; }

        public decimal CreditTotal { get; set; }

        public decimal InvoiceTotal { get; set; }
    }

    /// <summary>
    /// Barcode export row; IsHeader marks a row that belongs to a heading rather than to an item.
    /// </summary>
    public class ItemBarcodeExportInfoDto
    {
        public long? Id { get; set; }

        public string Name { get; set; }

        public string SKUNumber { get; set; }

        public string BarcodeForPrint { get; set; }

        public string OriginalSKU { get; set; }

        public string Barcode { get; set; }

        public bool IsHeader { get; set; }
    }

    /// <summary>
    /// Full item definition used to create or edit an item, including costs, prices, discount
    /// window, units of measure, stock settings and linked sizes, colours, brands, categories and
    /// item classes.
    /// </summary>
    public class ItemContract : IBrandRelation, ICategoryRelation, IItemClassRelation
    {
        public long? Id { get; set; }

        public long? ImageId { get; set; }

        public string ExternalImageLink { get; set; }

        public ItemType Type { get; set; }

        public string Name { get; set; }

        public string Description { get; set; }

        public bool IsDimensionSet { get; set; }

        public string SecondaryDescription { get; set; }

        public DefaultItemDescriptionType DefaultDescriptionType { get; set; }

        public string InternalNote { get; set; }

        public long? IncomeChartOfAccountId { get; set; }

        public long? SoldChartOfAccountId { get; set; }

        public long? AssetAccountId { get; set; }

        public long? DepartmentId { get; set; }

        public decimal? SafetyStock { get; set; }

        public decimal? ReFillStockQty { get; set; }

        public decimal? ReplenishmentQty { get; set; }

        public bool IsRawMaterial { get; set; }

        public PrintBarCodeForItemType? PrintBarCode { get; set; }

        public SafetyStockPoRequestScope? SafetyStockPoRequestScope { get; set; }

        public decimal ItemCost { get; set; }

        public decimal? ListCost { get; set; }

        public decimal? MSRP { get; set; }

        public decimal SalesPrice { get; set; }

        public DateTime? DiscountPriceFrom { get; set; }

        public DateTime? DiscountPriceTo { get; set; }

        public decimal? DiscountPrice { get; set; }

        public DiscountType DiscountPriceType { get; set; }

        public string ManufacturerPartNumber { get; set; }

        public decimal? OnHand { get; set; }

        public long? TaxCodeId { get; set; }

        public long? UnitOfMeasureSetId { get; set; }

        public long? UnitOfMeasureDisplayRateId { get; set; }

        public long? SalesPriceUnitOfMeasureId { get; set; }

        public long? InventoryUnitOfMeasureId { get; set; }

        public long? ParentItemId { get; set; }

        public bool IsInactive { get; set; }

        public long? ReplaceOnSyncItemId { get; set; }

        public bool IsMisc { get; set; }

        public bool IsRoundUpEnabled { get; set; }

        public AcknowledgementType AcknowledgementType { get; set; }

        public bool OverrideVendorMarkup { get; set; }

        public bool PurchaseInSoUom { get; set; }

        public bool UseListCostPercent { get; set; }

        public bool? ShareVendorListCost { get; set; }

        public CartonCBMRuleDto SellingCartonForPriceLevel { get; set; }

        public List<NameDescriptionDto> Sizes { get; set; }

        public List<NameDescriptionDto> Colors { get; set; }

        public List<BrandDto> Brands { get; set; }

        public List<NameDescriptionDto> Categories { get; set; }

        public List<NameDescriptionDto> ItemClasses { get; set; }

        public bool AlwaysShowUnitOfMeasurePopup { get; set; }

        public bool AlwaysShowUnitOfMeasurePopupOnPo { get; set; }

        public int? LeadTime { get; set; }

        public bool Orderable { get; set; }

        public bool StockItem { get; set; }

        public bool ExcludeFromSafetyStockNotifications { get; set; }

        public bool Trackable { get; set; }

        public long? OriginalId { get; set; }

        public bool IsDimensionItem { get; set; }

        public string Keywords { get; set; }

        public long? ItemMasterSettingId { get; set; }


        /// <summary>
        /// Returns Name unchanged, so the text is null when Name is null.
        /// </summary>
        public override string ToString()
        {
            return Name;
        }
    }

    public class ItemCounters
    {
        /// <summary>
        /// Sum of the nine per-type counts, recomputed on every read; for example 10 inventory, 4
        /// service and 1 group item with the rest zero gives 15.
        /// </summary>
        public long AllCount => InventoryCount + NonInventoryCount + ServiceCount + GroupCount + AssemblyCount + OtherChargeCount + PaymentCount + DiscountCount + SalesTaxCount;

        public long InventoryCount { get; set; }

        public long NonInventoryCount { get; set; }

        public long ServiceCount { get; set; }

        public long GroupCount { get; set; }

        public long AssemblyCount { get; set; }

        public long OtherChargeCount { get; set; }

        public long PaymentCount { get; set; }

        public long DiscountCount { get; set; }

        public long SalesTaxCount { get; set; }
    }

    public class ItemCustomFieldsSettingsDto
    {
        /// <summary>
        /// New instances start with empty lists, so callers can add ids without a null check; the
        /// setters still accept null.
        /// </summary>
        public ItemCustomFieldsSettingsDto()
        {
            CustomFieldIds = new List<long>();
            CustomDictionaryIds = new List<long>();
        }

        public IList<long> CustomFieldIds { get; set; }

        public IList<long> CustomDictionaryIds { get; set; }
    }

    /// <summary>
    /// Per-item e-commerce safety stock settings: whether the check runs, whether it is pushed to
    /// child items, and the values used for syncing, with the sync value read according to
    /// ECommerceSyncStockType.
    /// </summary>
    public class ItemECommerceSafetyStockPolicyDto
    {
        public long ItemId { get; set; }

        public bool ApplyECommerceSafetyStockToChildren { get; set; }

        public bool ECommerceCheckSafetyStock { get; set; }

        public decimal? ECommerceBelowSafetyStockSyncValue { get; set; }

        public DiscountType ECommerceSyncStockType { get; set; }

        public decimal? ECommerceSyncStockValue { get; set; }
    }

    /// <summary>
    /// Customer linked to an item, with the selected price level, cost figures and tree placement
    /// through parent, root, level and parent ids. CustomerId and Ids are JsonIgnore, while
    /// Customer is serialized.
    /// </summary>
    public class ItemLinkedCustomerDto : BaseDto, ICustomerLinkedItem, IPriceLevelDisplay
    {
        [JsonIgnore]
        public long CustomerId { get; set; }

        public CustomerShortDto Customer { get; set; }

        public bool IsParentItem { get; set; }

        public string CustomDescription { get; set; }

        [JsonIgnore]
        public string Ids { get; set; }

        /// <summary>
        /// Selling price less a percentage discount, with each null read as 0. For example, price
        /// 200 and discount 15 give 200 - 200 * 15 / 100 = 170. With no price the result is 0, not
        /// null.
        /// </summary>
        public decimal? FinalCost => (SelectedPriceLevelSellingPrice ?? 0) - ((SelectedPriceLevelSellingPrice ?? 0) * (SelectedPriceLevelDiscount ?? 0) / 100);

        public UnitOfMeasureDto UnitOfMeasure { get; set; }

        #region IPriceLevelDisplay
        public PriceLevelType SelectedPriceLevelType { get; set; }

        public decimal? SelectedPriceLevelSellingPrice { get; set; }

        public decimal? SelectedPriceLevelDiscount { get; set; }

        public string PriceLevelName { get; set; }

        public string PriceLevelCode { get; set; }

        /// <summary>
        /// Explicit interface member, so code holding an IPriceLevelDisplay reads
        /// SelectedPriceLevelType here; on the class itself the value is exposed only as
        /// SelectedPriceLevelType.
        /// </summary>
        PriceLevelType IPriceLevelDisplay.PriceLevelType => SelectedPriceLevelType;
        #endregion            

        public long? ParentId { get; set; }

        public int Level { get; set; }

        public long? RootId { get; set; }

        public IList<long> ParentIds { get; set; }

        public IList<ItemPriceLevelDto> PriceSettings { get; set; }

        public decimal AvgCost { get; set; }

        public decimal ItemCost { get; set; }

        public decimal? ListCost { get; set; }

        public decimal? ListCostInUom { get; set; }

        public decimal AvgCostInUom { get; set; }

        public decimal ItemCostInUom { get; set; }

        /// <summary>
        /// Inheritance fields: whether the link is taken from another customer, and that customer's
        /// id and name.
        /// </summary>
        public bool IsInherited { get; set; }

        public long? InheritedFromCustomerId { get; set; }

        public string InheritedFromCustomerName { get; set; }

        public bool IsPendingDuplicateCandidate { get; set; }

        public bool HasUnresolvedPricing { get; set; }

        /// <summary>
        /// Gives "Pricing needs review" when either flag is set, and null otherwise; for example, a
        /// pending duplicate with resolved pricing still gets the text.
        /// </summary>
        public string PricingStatus => IsPendingDuplicateCandidate || HasUnresolvedPricing ? "Pricing needs review" : null;
    }

    public class ItemListTotalDto
    {
        public decimal TotalCost { get; set; }

        public decimal TotalSalePrice { get; set; }
    }

    /// <summary>
    /// Item price view holding costs, a dated discount, and for each of levels A, B and C a sale
    /// price, its price base and a percent.
    /// </summary>
    public class ItemPriceInfoDto : NameDto
    {
        public string Description { get; set; }

        public decimal ItemCost { get; set; }

        public decimal? ListCost { get; set; }

        public decimal AvgCost { get; set; }

        public decimal? Discount { get; set; }

        public DiscountType DiscountPriceType { get; set; }

        public virtual DateTime? DiscountPriceFrom { get; set; }

        public virtual DateTime? DiscountPriceTo { get; set; }

        public decimal SalePriceA { get; set; }

        public PriceBase PriceBaseA { get; set; }

        public decimal PercentPriceA { get; set; }

        public decimal SalePriceB { get; set; }

        public PriceBase PriceBaseB { get; set; }

        public decimal PercentPriceB { get; set; }

        public decimal SalePriceC { get; set; }

        public PriceBase PriceBaseC { get; set; }

        public decimal PercentPriceC { get; set; }
    }

    public class ItemProductionAssemblyLabelDto : NameDto
    {
        public string Description { get; set; }

        public decimal? Price { get; set; }

        public string Barcode { get; set; }

        public string BarcodeForPrint { get; set; }

        public string SkuNumber { get; set; }

        public string MainDimensionName { get; set; }

        public string MainDimensionValue { get; set; }

        public string SecondaryDimensionName { get; set; }

        public string SecondaryDimensionValue { get; set; }

        public string TableDimensionName { get; set; }

        public string TableDimensionValue { get; set; }

        /// <summary>
        /// Picks the first non-empty value in this order: BarcodeForPrint, then SkuNumber, then
        /// Barcode. Empty strings count as missing, so BarcodeForPrint "" with SkuNumber set
        /// returns SkuNumber. Barcode is returned as it is, even when null or empty.
        /// </summary>
        public string GetBarcodeForPrint()
        {
            if(!string.IsNullOrEmpty(BarcodeForPrint))
            {
                return BarcodeForPrint;
            }

            if (!string.IsNullOrEmpty(SkuNumber))
            {
                return SkuNumber;
            }

            return Barcode;
        }
    }

    /// <summary>
    /// Quantity from QtyModel together with the item, its safety stock level and the amount
    /// available in stock.
    /// </summary>
    public class ItemSafetyStockInfoModel : QtyModel
    {
        public long? ItemId { get; set; }

        public decimal? SafetyStock { get; set; }

        public decimal AvailableInStock { get; set; }
    }

    /// <summary>
    /// Selling price change row from PriceFrom to PriceTo. IPriceLevelDisplay is implemented here
    /// with public properties directly, unlike ItemLinkedCustomerDto. SourceId is JsonIgnore, while
    /// SourceType and Order are serialized.
    /// </summary>
    public class ItemSellingPriceHistoryListItemDto : BaseDto, IBaseListItemModel, IPriceLevelDisplay
    {
        public DateTime CreateDate { get; set; }

        public long ItemId { get; set; }

        public string ItemName { get; set; }

        public decimal? PriceFrom { get; set; }

        public decimal? PriceTo { get; set; }

        public NameDto Order { get; set; }

        [JsonIgnore]
        public long? SourceId { get; set; }

        public ItemSellingPriceHistorySourceType SourceType { get; set; }

        public string User { get; set; }

        public string Customer { get; set; }

        public string Warehouse { get; set; }

        #region IPriceLevelDisplay
        public PriceLevelType PriceLevelType { get; set; }

        public string PriceLevelName { get; set; }

        public string PriceLevelCode { get; set; }
        #endregion
    }
}
