/*
 * Describes a warehouse or store: contact and billing address, point-of-sale behaviour, cash
 * drawer flags, drop-ship, transfer, allocation and delivery defaults, tax, discount, pickup and
 * notification settings. Each related record is held as a foreign-key id plus a loaded object. The
 * id carries JsonIgnore, so only the object is written to or read from JSON. Several references
 * are themselves WarehouseDto, so one instance can carry a small graph of warehouses.
 */
using Newtonsoft.Json;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Taxes;
using OMS.Shared.Common.Discount.Data.Enums;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Helpers;
using OMS.Shared.Common.Models.Address;
using OMS.Shared.Common.Enums.SaleOrder;
using OMS.Models.Shared.User;
using OMS.Models.Shared.Vendor;

namespace OMS.Models.Shared.Warehouse
{
    /// <summary>
    /// Name comes from NameDto. The five BillingAddress properties below fulfil IBillingAddress,
    /// which is what lets AddressHelper format this object.
    /// </summary>
    public class WarehouseDto : NameDto, IBillingAddress
    {
        public string Email { get; set; }

        public string CompanyName { get; set; }

        public string BillingAddressCountry { get; set; }

        public string BillingAddressState { get; set; }

        public string BillingAddressCity { get; set; }

        public string BillingAddress { get; set; }

        public string BillingAddressZipCode { get; set; }

        /// <summary>
        /// Computed by AddressHelper from the billing fields on every read and has no setter. To
        /// change it, set those fields.
        /// </summary>
        public string Address => AddressHelper.FormatBillingAddress(this);

        public string Phone { get; set; }

        public string Website { get; set; }

        public string MirrorScreenCompanyName { get; set; }

        public bool IsDefault { get; set; }

        public int? Order { get; set; }

        /// <summary>
        /// Newtonsoft skips a JsonIgnore property both when writing and when reading. A client that
        /// sends only UserId in JSON therefore leaves it null; the User object is what travels.
        /// </summary>
        [JsonIgnore]
        public long? UserId { get; set; }

        public UserListItemDto User { get; set; }

        public bool NotifyReadyToShip { get; set; }

        public bool SupportMessaging { get; set; }

        [JsonIgnore]
        public long? UserToNotifyReadyToShipId { get; set; }

        public UserListItemDto UserToNotifyReadyToShip { get; set; }

        /// <summary>
        /// As a nullable bool it has three states: unset, true and false.
        /// </summary>
        public bool? ForceDropShipMode { get; set; }

        public bool FocusCustomerByDefaultOnPOS { get; set; }

        public bool FocusItemSearchByDefaultOnPOS { get; set; }

        /// <summary>
        /// Shows the warehouse name, for example in drop-down lists.
        /// </summary>
        /// <summary>
        /// How the warehouse numbers what it creates.
        /// </summary>
        public WarehouseSettingsDto Settings { get; set; } = new WarehouseSettingsDto();

        /// <summary>
        /// Returns Name as is, with no fallback when no name is set.
        /// </summary>
        public override string ToString() => Name;

        [JsonIgnore]
        public long? ShippingZoneId { get; set; }

        public NameDto ShippingZone { get; set; }

        public WarehouseType Type { get; set; }

        public bool DoNotSendStockToECommerce { get; set; }

        [JsonIgnore]
        public long? TaxItemId { get; set; }

        public TaxItemDto TaxItem { get; set; }

        public long? ImageId { get; set; }

        public string ReceiptSpecialInstructions { get; set; }

        /// <summary>
        /// DiscountPriceFrom and DiscountPriceTo are nullable, so either end of the discount period
        /// may be absent.
        /// </summary>
        public decimal? DiscountPrice { get; set; }

        public DiscountType DiscountPriceType { get; set; }

        public DateTime? DiscountPriceFrom { get; set; }

        public DateTime? DiscountPriceTo { get; set; }

        public int? AutoLogoutInterval { get; set; }

        public bool IsDefaultStoreForTransfers { get; set; }

        /// <summary>
        /// Uses the same id-plus-object pattern. The id stays out of JSON, while the nested
        /// WarehouseDto is written in full, including its own nested warehouses.
        /// </summary>
        [JsonIgnore]
        public long? DefaultWarehouseTransferFromId { get; set; }

        public WarehouseDto DefaultWarehouseTransferFrom { get; set; }

        public decimal? CashRegisterOpenBalance { get; set; }

        public string WarehouseUid { get; set; }

        /// <summary>
        /// There is one flag per kind of tender or register operation.
        /// </summary>
        public bool AutoOpenCashDrawerForCashs { get; set; }

        public bool AutoOpenCashDrawerForCreditCards { get; set; }

        public bool AutoOpenCashDrawerForChecks { get; set; }

        public bool AutoOpenCashDrawerForGiftCards { get; set; }

        public bool AutoOpenCashDrawerForVouchers { get; set; }

        public bool AutoOpenCashDrawerForAccounts { get; set; }

        public bool AutoOpenCashDrawerForCredits { get; set; }

        public bool AutoOpenCashDrawerForEndOfTheDays { get; set; }

        public bool AutoOpenCashDrawerForPayouts { get; set; }

        public bool ForceRequestDelivery { get; set; }

        public bool ForceAddNewItemIntoExistingDropShipPO { get; set; }

        public bool OverrideDropShipVendor { get; set; }

        [JsonIgnore]
        public long? DropShipVendorId { get; set; }

        public VendorListDto DropShipVendor { get; set; }

        public bool IsDefaultForAllocation { get; set; }

        public string PalletNumberPrefix { get; set; }

        public bool PointOfSaleSkipDefaultAction { get; set; }

        public bool IgnoreCustomItemTaxCodes { get; set; }

        public bool VariableTax { get; set; }

        public PointOfSaleProcessingActionType DefaultActionTypeOnPointOfSale { get; set; }

        /// <summary>
        /// Where and how the store hands pickup orders over.
        /// </summary>
        public WarehousePickupLocalization PickupLocalization { get; set; }

        /// <summary>
        /// AllocationWarehouse, DefaultDeliveryWarehouse and DefaultWorkorderTransferToWarehouse
        /// below follow the same hidden-id, full-object pattern.
        /// </summary>
        [JsonIgnore]
        public long? AllocationWarehouseId { get; set; }

        public WarehouseDto AllocationWarehouse { get; set; }

        [JsonIgnore]
        public long? DefaultDeliveryWarehouseId { get; set; }

        public WarehouseDto DefaultDeliveryWarehouse { get; set; }

        [JsonIgnore]
        public long? DefaultWorkorderTransferToWarehouseId { get; set; }

        public WarehouseDto DefaultWorkorderTransferToWarehouse { get; set; }

        public bool SplitTransferRequestPerPallet { get; set; }

        /// <summary>
        /// Unlike Settings, this has no initializer, so it stays null until assigned;
        /// PickupLocalization is the same.
        /// </summary>
        public WarehouseNotificationSettingsDto NotificationSettings { get; set; }

        public WarehouseAllocationType WarehouseAllocationType { get; set; }

        public bool IsInactive { get; set; }

        /// <summary>
        /// The warehouse's own account; its checking account type narrows the pay-out accounts.
        /// </summary>
        public OMS.Models.Shared.ChartOfAccount.ChartOfAccountShortInfoDto Account { get; set; }
    }
}
