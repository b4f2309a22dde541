/*
 * Holds the settings of a single item for transfer as one flat object: production and work order
 * behaviour, purchasing and pricing flags, dimensions and weight with their units, duty and
 * tariff, e-commerce stock sync, shipping carrier choices, barcode sync and reservation options.
 * Most related data comes in pairs of a nullable id and a nested DTO. For some pairs the id is
 * marked JsonIgnore, so Newtonsoft only writes and reads the nested object. Every bool starts
 * false except the two barcode flags, which start true.
 */
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Dictionaries.Carrier;
using OMS.Models.Shared.Dictionaries.DutyTariff;
using OMS.Models.Shared.ServiceType;
using OMS.Shared.Common.Discount.Data.Enums;
using OMS.Models.Shared.Enums.Item;
using OMS.Shared.Common.Enums.Item;
using OMS.Shared.Common.Enums.SaleOrder;
using OMS.UnitOfMeasure.Models;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace OMS.Models.Shared.Item
{
	public class ItemSettingsDto : BaseDto
	{

        /// <summary>
        /// Nullable, so a settings object can exist before it is tied to a saved item.
        /// </summary>
        public long? ItemId { get; set; }
        public bool BuiltWithAssembly { get; set; }
        public bool AutoPrintWorkOrderTicketOnSave { get; set; }
        public bool AutoOpenTicket { get; set; }
        public bool PromtToSaveChangesToTemplate { get; set; }
        public bool EnablingAddingMoreTaskGroups { get; set; }
        public MaterialMode MaterialMode { get; set; }
        public TaskFlowMode TaskFlowMode { get; set; }
        public ShowGroupsItem ShowGroupsItem { get; set; }
        public bool ShowGroupInSeparateTab { get; set; }
        public bool DontAllowPurchases { get; set; }
        public bool CanCreatePoRequest { get; set; }
        public bool EnableRestockingFee { get; set; }
        public bool DontUpdateCostAutomatically { get; set; }
        public bool DontUpdatePriceAutomatically { get; set; }
        public bool ExcludeFromCustomerDiscount { get; set; }
        public bool ExcludeFromWarehouseDiscount { get; set; }
        public bool IsPackage { get; set; }
        public bool LineProduction { get; set; }
        /// <summary>
        /// Both restocking fee members are virtual, so a derived class can override them.
        /// RestockingFeeValue is nullable, so a fee type can be set with no value.
        /// </summary>
        public virtual RestockingFeeType RestockingFeeType { get; set; }
        public virtual decimal? RestockingFeeValue { get; set; }
        /// <summary>
        /// The dimensions and Weight are nullable, so an item can have none. SizeUomId and SizeUom,
        /// and likewise WeightUomId and WeightUom, are separate members, and all four are
        /// serialized.
        /// </summary>
        public decimal? Length { get; set; }
        public decimal? Width { get; set; }
        public decimal? Height { get; set; }
        public long? SizeUomId { get; set; }
        public UnitOfMeasureDto SizeUom { get; set; }
        public decimal? Weight { get; set; }
        public long? WeightUomId { get; set; }
        public UnitOfMeasureDto WeightUom { get; set; }

        public long? SizeUomSetId { get; set; }
        public UnitOfMeasureSetListItemDto SizeUomSet { get; set; }
        public long? WeightUomSetId { get; set; }
        public UnitOfMeasureSetListItemDto WeightUomSet { get; set; }

        /// <summary>
        /// Nullable, so an item can carry no carton CBM figure at all.
        /// </summary>
        public decimal? TotalCartonCBM { get; set; }
        public bool CreateInOtherSystems { get; set; }
        public bool CreateAsInventoryInOtherSystems { get; set; }
        public MergeMode MergePurchaseOrderRequestsToPurchaseOrderMode { get; set; }
        /// <summary>
        /// Newtonsoft neither writes nor reads DutyId, TariffId or WorkOrderTemplateId. Only their
        /// nested objects cross JSON, so after deserialization these ids stay null until code sets
        /// them.
        /// </summary>
        [JsonIgnore]
        public long? DutyId { get; set; }
        public DutyListItemDto Duty { get; set; }
        [JsonIgnore]
        public long? TariffId { get; set; }
		public DutyListItemDto Tariff { get; set; }
		public bool FastProductionFlow { get; set; }
		public bool Trackable { get; set; }
		public bool LotNumberedItem { get; set; }
		public bool LotNumberedExpirationDateItem { get; set; }
		[JsonIgnore]
        public long? WorkOrderTemplateId { get; set; }
        public NameDto WorkOrderTemplate { get; set; }
        public bool ShowSingleOnShippingSchedule { get; set; }
        public bool DoNotShowOnPointOfSale { get; set; }
        public bool DoNotShowOnComparisonScreen { get; set; }
        public bool HideOnBulkPurchasing { get; set; }
        public bool AlwaysMakeNewOnPointOfSale { get; set; }
        public bool ShowItemSelectionOnItemDetails { get; set; }
        public bool ItemSelectionOnItemDetailsIsRequired { get; set; }
        /// <summary>
        /// Typed with the DiscountType enum from the discount namespace. The numeric value is the
        /// separate nullable ECommerceSyncStockValue.
        /// </summary>
        public DiscountType ECommerceSyncStockType { get; set; }
        public decimal? ECommerceSyncStockValue { get; set; }
        public bool ECommerceCheckSafetyStock { get; set; }
        public decimal? ECommerceBelowSafetyStockSyncValue { get; set; }
        public bool ApplyECommerceSafetyStockToChildren { get; set; }
        public bool DoNotAssignVendorWhenPurchasingOrComparison { get; set; }
        public bool DoNotShowOnApp { get; set; }

        public bool IsFreightItem { get; set; }
        public bool HideOnItemReceipt { get; set; }
        public bool RequireNotAnonymousCustomer { get; set; }
        public bool DefaultForGiftCards { get; set; }
        public bool DefaultForVouchers { get; set; }
        /// <summary>
        /// The preferred carrier, service type and split carrier each come as a nullable id plus a
        /// nested DTO. PreferredPackageType is a plain nullable int.
        /// </summary>
        public long? PreferredCarrierId { get; set; }
        public CarrierDto PreferredCarrier { get; set; }
        public long? PreferredServiceTypeId { get; set; }
        public ECommerceServiceTypeDto PreferredServiceType { get; set; }
        public int? PreferredPackageType { get; set; }
        public long? SplitCarrierId { get; set; }
        public CarrierDto SplitCarrier { get; set; }
        public ItemSyncRuleType SyncAs { get; set; }
        public bool AlwaysPerItem { get; set; }

        public bool IsDropShip { get; set; }

        /// <summary>
        /// Both default to true. A new instance keeps true, and so does JSON that omits these keys,
        /// because Newtonsoft only assigns properties it finds.
        /// </summary>
        public bool SyncGeneratedBarcodes { get; set; } = true;
        public bool UseSourceBarcodesOnly { get; set; } = true;
        public bool DontOverrideRateOnCustomerChange { get; set; }
        public bool IgnoreAllDiscountTypes { get; set; }
        public bool UseForReplaceOnSync { get; set; }

        public bool DontApplyLandedCost { get; set; }

        public bool ExcludeFromReportsAndDashboard { get; set; }
        public bool DontAddPackagingRulesAfterSavingOrder { get; set; }

        public bool ExcludeFromPickOrder { get; set; }

        public bool DontReserveItemAutomatically { get; set; }

        /// <summary>
        /// Non-nullable enum, so it takes the enum's zero value unless it is set.
        /// </summary>
        public NotReserveAllocationSubType DefaultNotReserveType { get; set; }

        /// <summary>
        /// Newtonsoft skips the raw QuestionsJson string, and only the Questions list is exchanged.
        /// Code has to fill either one from the other where both are needed.
        /// </summary>
        [JsonIgnore]
        public string QuestionsJson { get; set; }
        public IList<QuestionModel> Questions { get; set; }

        public bool CanBeApprovedWithZeroPrice { get; set; }

        public bool IgnoreDefaultPickSetting { get; set; }
	}
}
