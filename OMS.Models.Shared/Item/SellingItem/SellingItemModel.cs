using Newtonsoft.Json;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Dictionaries.CustomDictionary;
using OMS.Models.Shared.Dictionaries.CustomField;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Item;
using OMS.UnitOfMeasure.Models;
using OMS.UnitOfMeasure.Models.Item;
using System;
using System.Collections.Generic;
using System.Linq;
using OMS.Shared.Common.Models;

namespace OMS.Models.Shared.Item.SellingItem
{
    public class SellingItemModel : NameDto, IUomSellingItem, IItem
    {
        public SellingItemModel()
        {
            // Each instance gets a fresh Guid, so copies made through this constructor never share
            // an InternalUniqueId.
            this.InternalUniqueId = Guid.NewGuid();

            // ChildItems starts as an empty list so callers can add to it without a null check.
            this.ChildItems = new List<SellingItemModel>();
        }

        public ItemType Type { get; set; }

        /// <summary>
        /// The item's code as the server's item carries it.
        /// </summary>
        public string Code { get; set; }

        public PriceCalculationType PriceCalculationType { get; set; }

        public string TypeName { get; set; }
        public string ItemTypeDescription { get; set; }

        public string Description { get; set; }
        public string? SecondaryDescription { get; set; }

        public DefaultItemDescriptionType DefaultDescriptionType { get; set; }

        public string InternalNote { get; set; }

        /// <summary>
        /// The customers the item is sold to.
        /// </summary>
        public IList<SellingItemSellerDto> Sellers { get; set; }

        /// <summary>
        /// The note printed on the item's barcode label.
        /// </summary>
        public string Note { get; set; }

        public decimal InStock { get; set; }

        /// <summary>
        /// Set on an item picked into an order when its new cost is to be linked to the order's vendor.
        /// </summary>
        public bool LinkNewCost { get; set; }
        public decimal AvailableQty { get; set; }
        public decimal PhysicallyInStock { get; set; }
        public decimal BlockedForSaleQty { get; set; }

        public decimal OtherStoreInStock { get; set; }
        public decimal OtherStorePhysicallyInStock { get; set; }

        public decimal ItemCost { get; set; }

        public decimal Rate { get; set; }
        public decimal RegularRate { get; set; }
        public decimal? RegularDiscountRate { get; set; }

        public decimal? RuleQty { get; set; }

        /// <summary>
        /// Null when AdditionalInfo is not loaded, even though SalesPriceA itself is not nullable.
        /// </summary>
        public decimal? ItemPriceLevelA => this.AdditionalInfo?.SalesPriceA;

        public long? ParentId { get; set; }
        public string? ParentName { get; set; }
        public int Level { get; set; }
        public long? RootId { get; set; }

        public string DisplayName { get; set; }

        public bool IsParent { get; set; }

        public long? UnitOfMeasureId { get; set; }
        /// <summary>
        /// Current Item Uom or saved SaleOrderItem uom settings
        /// </summary>
        public UnitOfMeasureDto UnitOfMeasure { get; set; }

        /// <summary>
        /// Not serialized; it is derived from UnitOfMeasure and is null when UnitOfMeasure is null.
        /// </summary>
        [JsonIgnore]
        public string UnitOfMeasureAbbreviation => this.UnitOfMeasure?.Abbreviation;

        public long? UnitOfMeasureDefaultMeasureSettingId { get; set; }

        public bool IsRoundUpEnabled { get; set; }

        public bool IsHeader { get; set; }

        public bool IsEmpty { get; set; }

        public bool IsMisc { get; set; }

        public SellingItemAdditionalInfoModel AdditionalInfo { get; set; }

        public ItemSettingsDto Settings { get; set; }

        public long? ImageId { get; set; }

        public string? ImageUrl { get; set; }

        public bool Locked { get; set; }

        public long? VendorId { get; set; }

        public string? ManufacturerPartNumber { get; set; }
        public string? Barcode { get; set; }
        public string? BarcodeForPrint { get; set; }

        public bool AlwaysMakeNewOnPointOfSale { get; set; }

        /// <summary>
        /// True for items tracked by serial number, which are sold one unit per line.
        /// </summary>
        public bool IsSerial { get; set; }

        public Guid? InternalUniqueId { get; set; }

        public string? SKUNumber { get; set; }

        public string? OriginalSKU { get; set; }

        public int? ShowGroupsItemMode { get; set; }

        public bool IsInactive { get; set; }

        public decimal? LastPrice { get; set; }

        public long? GroupId { get; set; }

        public decimal? OrderedInGroup => AdditionalInfo?.OrderedInGroup;

        public string? Keywords { get; set; }

        public IList<SellingItemModel>? ChildItems { get; set; }

        public bool DontOverrideRateOnCustomerChange { get; set; }

        public bool? Trackable { get; set; }

        public IList<CustomFieldValueModel> CustomFields { get; set; } = new List<CustomFieldValueModel>();

        /// <summary>
        /// False when AdditionalInfo is missing, so an item without additional info never counts as
        /// freight or package.
        /// </summary>
        public bool IsFreightOrPackage => this.AdditionalInfo != null && (this.AdditionalInfo.IsFreightItem || this.AdditionalInfo.IsPackage);

        public bool IsHideOnItemReceipt()
        {
            return this.AdditionalInfo != null && this.AdditionalInfo.HideOnItemReceipt;
        }

        public bool IgnoreDiscount { get; set; }
        public IList<CustomDictionaryItemDto> CustomDictionaries { get; set; } = new List<CustomDictionaryItemDto>();

        /// <summary>
        /// The item's status as the server shows it: its colour and text.
        /// </summary>
        public string StatusColor { get; set; }

        public string StatusValue { get; set; }

        /// <summary>
        /// The item's barcodes, for the screens that scan its lines.
        /// </summary>
        public IList<OMS.Models.Shared.Item.Barcode.ItemBarcodeDto> BarcodeList { get; set; } = new List<OMS.Models.Shared.Item.Barcode.ItemBarcodeDto>();

        /// <summary>
        /// The item's values of the dynamic dictionary properties, which order lines take over.
        /// </summary>
        public IList<OMS.Models.Shared.Dictionaries.DynamicDictionary.DynamicDictionaryPropertyValueDto> DynamicDictionaryProperties { get; set; }

        /// <summary>
        /// The product id of the item: the item's own id.
        /// </summary>
        [JsonIgnore]
        public long? ProductId => Id;

        /// <summary>
        /// The features the item has in common with the marker it was made from.
        /// </summary>
        public IList<NameDto> ProductCommonFeatures { get; set; }

        /// <summary>
        /// True for an item marked as mined: it is bought from its suppliers for each order.
        /// </summary>
        public bool MarkedMined { get; set; }

        public bool IsMarkedMined() => MarkedMined;

        //Used for scanning barcode for pieces
        public UnitOfMeasureDto? GetUnitOfMeasureByExtendedSettings()
        {
            if (this.AdditionalInfo == null)
            {
                return this.UnitOfMeasure;
            }

            if (this.AdditionalInfo.HasUomExtendedSettings && this.AdditionalInfo.ExtendedUomSettings != null && this.UnitOfMeasure != null)
            {
                // Matching is by coefficient only, so the first setting with the same Coef wins.
                var settings = this.AdditionalInfo.ExtendedUomSettings.FirstOrDefault(x => x.Coef == this.UnitOfMeasure.Coef);
                if (settings != null)
                {
                    return settings;
                }
            }

            return this.UnitOfMeasure;
        }

        /// <summary>
        /// Print barcode priority is BarcodeForPrint, then OriginalSKU, then Barcode. Empty strings
        /// are skipped like nulls, and the result may still be null.
        /// </summary>
        public string GetBarcodeForPrint()
        {
            if (!string.IsNullOrEmpty(this.BarcodeForPrint))
            {
                return this.BarcodeForPrint;
            }
            else if (!string.IsNullOrEmpty(this.OriginalSKU))
            {
                return this.OriginalSKU;
            }
            else
            {
                return this.Barcode;
            }
        }

        /// <summary>
        /// The item's number (its Name).
        /// </summary>
        [JsonIgnore]
        public string Number => Name;

        /// <summary>
        /// A custom item: one made to order (an assembly item).
        /// </summary>
        [JsonIgnore]
        public bool IsCustom => Type == ItemType.AssemblyItem;

        /// <summary>
        /// The child items a master item is received as, on an item receipt.
        /// </summary>
        public IList<SellingItemModel> ChildItemReceipts { get; set; } = new List<SellingItemModel>();

        /// <summary>
        /// The scan exception (scan log) a child item is received from.
        /// </summary>
        public long? ScanExceptionId { get; set; }

        /// <summary>
        /// The item's minimum order quantity; the add-item dialog starts from it.
        /// </summary>
        public decimal? MOQ { get; set; }

        /// <summary>
        /// The item's N-series number, for items that carry one.
        /// </summary>
        public string? NSNumber { get; set; }

        /// <summary>
        /// True for an item that carries an N-series number.
        /// </summary>
        [JsonIgnore]
        public bool IsNSNumber => !string.IsNullOrEmpty(this.NSNumber);

        /// <summary>
        /// The item's profit rate (markup, in percent) over its cost.
        /// </summary>
        public decimal? ProfitRate { get; set; }

        /// <summary>
        /// The deal of a deal item: its minimum sale price.
        /// </summary>
        public ItemDealAssemblyInfoModel? ItemDealAssemblyInfo { get; set; }

        /// <summary>
        /// The item's price, unit of measure, unit price and currency rate on the current sale order.
        /// </summary>
        public decimal? CurrentItemSOPrice { get; set; }

        public long? CurrentItemSOUnitOfMeasureId { get; set; }

        public decimal? CurrentItemSOUnitPriceUod { get; set; }

        public decimal? CurrentItemSOCurrencyRate { get; set; }

        /// <summary>
        /// The class of the item's vendor (its manufacturer): a factory is its own factory.
        /// </summary>
        public VendorClassType? ManufacturerTypeOfSysCode { get; set; }

        /// <summary>
        /// The item's vendor (its manufacturer), with the factory it is linked to.
        /// </summary>
        public OMS.Models.Shared.Vendor.VendorDto? Manufacturer { get; set; }

        /// <summary>
        /// The item's withholding tax type.
        /// </summary>
        public long? AWHTaxTypeOfSysCode { get; set; }

        /// <summary>
        /// The units of measure the item was sold in on earlier sale orders.
        /// </summary>
        public IList<SaleOrderUomHistoryShortModel> UnitOfMeasures { get; set; } = new List<SaleOrderUomHistoryShortModel>();

        public override string ToString()
        {
            return this.Name;
        }

        /// <summary>
        /// An empty search never matches. Otherwise it matches the base comparison or an exact,
        /// case-insensitive barcode.
        /// </summary>
        public override bool Compare(string search)
        {
            if (string.IsNullOrEmpty(search))
            {
                return false;
            }

            return base.Compare(search) ||
                   (!string.IsNullOrEmpty(this.Barcode) && this.Barcode.Equals(search, StringComparison.InvariantCultureIgnoreCase));
        }

        // What was asked for the item when it was requested for purchase.

        /// <summary>
        /// The chosen configuration options of the item, as text.
        /// </summary>
        public string ConfigOptions { get; set; }

        /// <summary>
        /// The chosen pricing options of the item, as text.
        /// </summary>
        public string PricingOptions { get; set; }

        /// <summary>
        /// The requested amount.
        /// </summary>
        public decimal? Amount { get; set; }

        /// <summary>
        /// The requested quantity.
        /// </summary>
        public decimal? Quantity { get; set; }

        /// <summary>
        /// The number of the request the item comes from.
        /// </summary>
        public int? ItemRequestNumber { get; set; }

        /// <summary>
        /// The requester's message.
        /// </summary>
        public string Message { get; set; }

        /// <summary>
        /// The categories the requester put the item in.
        /// </summary>
        public IList<NameDescriptionDto> UserCategories { get; set; }
    }
}
