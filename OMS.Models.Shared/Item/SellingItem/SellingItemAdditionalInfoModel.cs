/*
 * Extra item data attached to a selling item as its AdditionalInfo: costs, the A, B, C and custom
 * prices with their regular prices and discount rates, and tax, unit-of-measure, carton CBM,
 * warehouse, duty and channel settings. BrandsLabel and CheckChannels hold the only logic;
 * everything else is a plain property. Several raw values are marked JsonIgnore and so never
 * appear in Newtonsoft JSON. ChannelIds and ChannelNames are comma-separated text that
 * CheckChannels turns into the serialized Channels list, so it has to run after both strings are
 * filled and before Channels is read.
 */
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Dictionaries.Brand;
using OMS.Models.Shared.Dictionaries.CustomDictionary;
using OMS.Models.Shared.Dictionaries.CustomField;
using OMS.Models.Shared.Dictionaries.Dimension;
using OMS.Models.Shared.Dictionaries.DutyTariff;
using OMS.Models.Shared.Interfaces;
using OMS.Models.Shared.InventoryLocation;
using OMS.Models.Shared.Taxes;
using OMS.Models.Shared.Warehouse;
using OMS.Shared.Common.Enums.Item;
using OMS.Shared.Common.Enums.SaleOrder;
using OMS.UnitOfMeasure.Models;
using OMS.UnitOfMeasure.Models.Item;

namespace OMS.Models.Shared.Item.SellingItem
{
    public class SellingItemAdditionalInfoModel : BaseDto, IUomSellingItemAdditionalInfo, IContainsDefaultLocation, ICategoryRelation, IBrandRelation, IItemClassRelation, ICasedUnitOfMeasureOrderItem, IContainsCustomDictionary, IContainsCustomFields
    {
        /// <summary>
        /// Whether the item is an e-commerce coupon, and the bonus it carries with its bonus type;
        /// lines of one item merge only when these agree.
        /// </summary>
        public bool IsEcCouponItem { get; set; }
        public decimal? Bonus { get; set; }
        public string B2ShmonthBonusType { get; set; }

        /// <summary>
        /// The kind of goods the item is at the point of sale.
        /// </summary>
        public OMS.Shared.Common.Enums.Item.PointOfSaleItemType PointOfSaleItemType { get; set; }

        public ItemType ItemType { get; set; }

        /// <summary>
        /// Whether the item is a master item whose child items are received in its place.
        /// </summary>
        public ItemParentType ItemParentType { get; set; }

        #region Cost/Price
        public decimal AvgCost { get; set; }
        public decimal? ListCost { get; set; }
        public decimal ItemCost { get; set; }
        public decimal? VendorCost { get; set; }

        /// <summary>
        /// Sales prices A, B and C are non-nullable, so an unset level reads 0. The custom price,
        /// the regular prices and the discount rates are nullable.
        /// </summary>
        public decimal SalesPriceA { get; set; }
        public decimal SalesPriceB { get; set; }
        public decimal SalesPriceC { get; set; }
        public decimal? SalesPriceCustom { get; set; }

        /// <summary>
        /// The item's sale price in cordobas and in pounds.
        /// </summary>
        public decimal ItemCordobaSalePrice { get; set; }

        public decimal ItemPoundSalePrice { get; set; }

        public decimal? RegularPriceA { get; set; }
        public decimal? RegularPriceB { get; set; }
        public decimal? RegularPriceC { get; set; }
        public decimal? RegularPriceCustom { get; set; }

        public decimal? DiscountRateA { get; set; }
        public decimal? DiscountRateB { get; set; }
        public decimal? DiscountRateC { get; set; }
        public decimal? DiscountRateCustom { get; set; }

        public int? PreferredPriceLevelType { get; set; }

        public bool DontUpdatePriceAutomatically { get; set; }

        public bool DoNotShowOnComparisonScreen { get; set; }

        public bool HasVariations { get; set; }

        /// <summary>
        /// IsFreightItem and IsPackage feed SellingItemModel.IsFreightOrPackage, which is true when
        /// either is set.
        /// </summary>
        public bool IsFreightItem { get; set; }

        public bool IsPackage { get; set; }

        public long? ItemGroupItemId { get; set; }

        /// <summary>
        /// SellingItemModel exposes this value as its own OrderedInGroup property.
        /// </summary>
        public decimal? OrderedInGroup { get; set; }
        
        public ShowGroupsItem ShowGroupsItemMode { get; set; }

        public long? ItemId { get; set; }
        #endregion Cost/Price

        public long? ExpenseTemplateId { get; set; }
        public bool Trackable { get; set; }
        public bool IsMaterial { get; set; }
        public string MaterialTypeCode { get; set; }
        public bool IsUomConversion { get; set; }
        public bool LotNumberedItem { get; set; }

        public bool LotNumberedExpirationDateItem { get; set; }

        public decimal? RestockingFee { get; set; }

        public RestockingFeeType RestockingFeeType { get; set; }


        #region TaxCodes
        /// <summary>
        /// Only the TaxCode object is serialized; this id is left out of JSON.
        /// </summary>
        [JsonIgnore]
        public long? TaxCodeId { get; set; }

        public TaxCodeDto? TaxCode { get; set; }
        #endregion TaxCodes

        #region UOM

        public bool HasUomExtendedSettings { get; set; }

        public long? UnitOfMeasureSetId { get; set; }

        public long? UnitOfMeasureId { get; set; }

        public UnitOfMeasureDto? UnitOfMeasure { get; set; }

        public IList<UnitOfMeasureDto>? CaseUnitOfMeasures { get; set; }

        [JsonIgnore]
        public long? UnitOfMeasureDefaultMeasureSettingId { get; set; }

        public bool AlwaysShowUnitOfMeasurePopup { get; set; }

        public bool AlwaysShowUnitOfMeasurePopupOnPo { get; set; }

        public long? SaleOrderItemId { get; set; }
        #endregion UOM

        public string SKUNumber { get; set; }

        public bool HasWorkorderTemplate { get; set; }

        public bool CanCreatePoRequest { get; set; }

        public decimal? ItemTotalCartonCBM { get; set; }

        public bool Orderable { get; set; }

        public bool Damaged { get; set; }

        public bool StockItem { get; set; }

        public decimal IncomingPoQty { get; set; }

        public decimal OtherStoreIncomingPoQty { get; set; }

        public bool RequireNotAnonymousCustomer { get; set; }

        public bool FastProductionFlow { get; set; }

        public decimal? Weight { get; set; }

        public decimal? SafetyStock { get; set; }

        public InventoryLocationDto? DefaultLocation { get; set; }

        public List<BrandDto> Brands { get; set; }

        /// <summary>
        /// Brand names joined with "; ", so names North and South give "North; South". It is null
        /// when Brands is null or empty, because a null Count compared with 0 is false.
        /// </summary>
        public string? BrandsLabel
        {
            get
            {
                if (this.Brands?.Count > 0)
                {
                    return string.Join("; ", this.Brands.Select(x => x.Name));
                }

                return null;
            }
        }

        public List<NameDescriptionDto> Categories { get; set; }

        /// <summary>
        /// The raw questions text is kept out of JSON; Questions is the list that gets serialized.
        /// </summary>
        [JsonIgnore]
        public string QuestionsJson { get; set; }

        public IList<QuestionModel> Questions { get; set; }

        #region CartonCBM

        /// <summary>
        /// The Has...CartonCBMRules flags are plain settable values, not computed from their lists,
        /// so a flag and its list can differ unless both are set together.
        /// </summary>
        public IList<CartonCBMRules.CartonCBMRuleDto> AllCartonCBMRules { get; set; }
        public CartonCBMRules.CartonCBMRuleDto? DefaultPurchaseCartonCBMRule { get; set; }
        public IList<CartonCBMRules.CartonCBMRuleDto> PurchaseCartonCBMRules { get; set; }
        public bool HasPurchaseCartonCBMRules { get; set; }

        public CartonCBMRules.CartonCBMRuleDto? DefaultSellingCartonCBMRule { get; set; }
        public IList<CartonCBMRules.CartonCBMRuleDto> SellingCartonCBMRules { get; set; }
        public bool HasSellingCartonCBMRules { get; set; }

        /// <summary>
        /// True when the item has barcodes for whole cases.
        /// </summary>
        public bool HasCaseBarcodes { get; set; }

        public CartonCBMRules.CartonCBMRuleDto? DefaultTransferCartonCBMRule { get; set; }
        public IList<CartonCBMRules.CartonCBMRuleDto> TransferCartonCBMRules { get; set; }
        public bool HasTransferCartonCBMRules { get; set; }

        #endregion CartonCBM

        public List<NameDescriptionDto> ItemClasses { get; set; }

        public IList<WarehouseItemDto> WarehouseItemInfo { get; set; }

        public long? DepartmentId { get; set; }
        public NameDto Department { get; set; }

        public bool DontUpdateCostAutomatically { get; set; }

        public bool HideOnItemReceipt { get; set; }

        public MergeMode MergePurchaseOrderRequestsToPurchaseOrderMode { get; set; }

        public long? DutyId { get; set; }

        public DutyListItemDto? Duty { get; set; }

        public long? TariffId { get; set; }

        public DutyListItemDto? Tariff { get; set; }

        public bool IsDropShip { get; set; }

        /// <summary>
        /// SellingItemModel.GetUnitOfMeasureByExtendedSettings picks the entry whose Coef equals
        /// the item's unit-of-measure Coef, and only when HasUomExtendedSettings is true.
        /// </summary>
        public IList<UnitOfMeasureDto> ExtendedUomSettings { get; set; }

        /// <summary>
        /// Comma-separated channel ids, paired by position with ChannelNames. Both are kept out of
        /// JSON, and CheckChannels reads both.
        /// </summary>
        [JsonIgnore]
        public string ChannelIds { get; set; }

        [JsonIgnore]
        public string ChannelNames { get; set; }
        /// <summary>
        /// Built by CheckChannels. It is null when the raw strings are missing or do not pair up.
        /// </summary>
        public List<NameDto>? Channels { get; set; }

        public IList<DimensionDto>? Dimensions { get; set; }

        /// <summary>
        /// Only the WorkOrderTemplate object is serialized, not this id.
        /// </summary>
        [JsonIgnore]
        public long? WorkOrderTemplateId { get; set; }
        public NameDto WorkOrderTemplate { get; set; }

        public bool DontApplyLandedCost { get; set; }

        public bool LineProduction { get; set; }

        public IList<CustomDictionaryOrderValueModel>? CustomDictionaries { get; set; }

        public IList<CustomFieldValueModel>? CustomFields { get; set; }

        public bool IsDimensionSet { get; set; }
        public bool DontReserveItemAutomatically { get; set; }
        public NotReserveAllocationSubType DefaultNotReserveType { get; set; }
        public bool DontAllowPurchases { get; set; }
        public IList<NameQtyDto>? Pallets { get; set; }
        public long? ItemMasterSettingId { get; set; }

        /// <summary>
        /// Per-level prices; each SellingItemPriceLevelModel derives its discounted price from its
        /// own rate.
        /// </summary>
        public IList<SellingItemPriceLevelModel>? PriceLevels { get; set; }

        /// <summary>
        /// Indicates that item was restricted for specific customer.
        /// If true only that customer can create sale order with this item.
        /// </summary>
        public bool RestrictedForCustomer { get; set; }

        /// <summary>
        /// Rebuilds Channels from the raw id and name strings: it splits both on commas, pairs them
        /// by position, drops repeated ids and sorts by name. For example, ids "7,3,7" with names
        /// "Web,Retail,Shop" give Retail (3) then Web (7).
        /// </summary>
        public void CheckChannels()
        {
            // Cleared first, so any early return or exception below leaves Channels null and never
            // the previous list.
            this.Channels = null;
            if (string.IsNullOrEmpty(this.ChannelIds) || string.IsNullOrEmpty(this.ChannelNames))
            {
                this.Channels = null;
                return;
            }

            // long.Parse throws FormatException on a non-numeric piece, such as the empty one in
            // "1,,2". The exception leaves the method with Channels still null.
            var ids = this.ChannelIds.Split(',').Select(long.Parse).ToList();
            var names = this.ChannelNames.Split(',').ToList();

            // Differing counts, such as ids "1,2" with names "A", would misalign the pairing, so
            // the list stays null.
            if (ids.Count != names.Count && names.Count != ids.Count)
            {
                this.Channels = null;
                return;
            }

            var channels = new List<NameDto>(ids.Count);

            for (int i = 0; i < ids.Count; i++)
            {
                // Only the first name seen for an id is kept: ids "3,3" with names "B,C" yield one
                // channel, 3, named B.
                if (channels.Count(x => x.Id == ids[i])<=0)
                {
                    channels.Add(new NameDto()
                    {
                        Id = ids[i],
                        Name = names[i]
                    });
                }
            }
            
            // Sorted by Name with the default string comparer; ids play no part in the order.
            this.Channels = channels.OrderBy(x => x.Name).ToList();
        }
    }
}
