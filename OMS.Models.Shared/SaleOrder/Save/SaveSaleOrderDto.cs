/*
 * Carries a full sale order header for saving, as settable properties. It implements many
 * interfaces, so the same object can be passed to code written against any of them. Several ids
 * exist twice: once stored and once read off a nested object, as CountryId is read from Country
 * and DriverId from Driver. Properties marked JsonIgnore stay out of Newtonsoft.Json payloads. The
 * constructor gives seven collections an empty start, and the other collections start null.
 */
using Newtonsoft.Json;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.Dictionaries.Brand;
using OMS.Models.Shared.Dictionaries.Carrier;
using OMS.Models.Shared.Dictionaries.Currency;
using OMS.Models.Shared.Dictionaries.CustomDictionary;
using OMS.Models.Shared.Dictionaries.CustomField;
using OMS.Models.Shared.Dictionaries.Driver;
using OMS.Models.Shared.Dictionaries.Label;
using OMS.Models.Shared.Dictionaries.SaleRep;
using OMS.Models.Shared.Interfaces;
using OMS.Models.Shared.LandedCost;
using OMS.Models.Shared.Notes;
using OMS.Models.Shared.OrderPaymentTerm;
using OMS.Models.Shared.SaleOrder.Save.SplitShipping;
using OMS.Models.Shared.Warehouse;
using OMS.Shared.Common.Discount.Interfaces.Models.Order;
using OMS.Shared.Common.Enums.SaleOrder;
using OMS.Shared.Common.Models;
using OMS.Shared.Common.Models.Address;
using OMS.Shared.Common.Models.Enums;

namespace OMS.Models.Shared.SaleOrder.Save;

/// <summary>
/// No member here is an explicit interface implementation, so the interfaces are met by these
/// public properties or by BaseDto. Renaming or retyping a property can stop the class compiling.
/// </summary>
public class SaveSaleOrderDto : BaseDto, ISaleOrderLogDto, IDiscountableOrder, ITargetNotes, IContainsWarehouseContract, ICategoryRelation, IBrandRelation, IOrderWithCurrency, IContainsCustomDictionary, IContainsCustomFields, ILabelRelation, IAltSalesRepRelation
{
    /// <summary>
    /// Starting these collections empty lets code add brands, labels, addresses and the like
    /// without a null check first. A caller can still assign null through the public setters.
    /// </summary>
    public SaveSaleOrderDto()
    {
        CustomerContactCardIds = [];
        OrderAddresses = [];
        Brands = [];
        Categories = [];
        Labels = [];
        CustomDictionaries = [];
        CustomFields = [];
    }

    public long? CustomerId { get; set; }
    public long? ECommerceChannelId { get; set; }
    public bool AssignEcommerceChannelToCustomer { get; set; }

    public string Number { get; set; }
    public string Barcode { get; set; }
    public DateTime? SalesOrderDate { get; set; }
    public DateTime? ShipmentDate { get; set; }
    public DateTime? ShipmentDateFrom { get; set; }
    public DateTime? CancelDate { get; set; }
    public DateTime? PickupDate { get; set; }
    public DateTime? ShipmentDateTo { get; set; }
    public string ShipmentDateMessage { get; set; }
    public TimeFrameType ShipmentDateTimeFrameType { get; set; }
    public string BuyerName { get; set; }
    public long? ShippingTypeId { get; set; }
    public NameDto Country { get; set; }

    /// <summary>
    /// Derived from Country and null whenever Country is null. JsonIgnore keeps it out of
    /// Newtonsoft.Json output.
    /// </summary>
    [JsonIgnore]
    public long? CountryId => Country?.Id;
    public long? TruckTypeId { get; set; }
    public long? ShipToId { get; set; }
    public CustomerContactCardShortDto PhoneContactCard { get; set; }

    /// <summary>
    /// Unlike CountryId, this derived id has no JsonIgnore, so Newtonsoft.Json writes it out. It
    /// has no setter, so it can't be filled from input, and it is null when PhoneContactCard is
    /// null.
    /// </summary>
    public long? PhoneContactCardId => PhoneContactCard?.Id;
    public long? PhoneContactGroupId { get; set; }
    public string ShippingAddress { get; set; }

    public string TermsAndConditions { get; set; }
    public long? PaymentTermId { get; set; }
    public long? SalesRepresentativeId { get; set; }
    public decimal SubTotal { get; set; }
    public decimal TotalWeight { get; set; }
    public decimal TaxAmount { get; set; }
    public long? TaxItemId { get; set; }
    public decimal TaxRate { get; set; }
    public decimal Total { get; set; }
    public SaleOrderStatus Status { get; set; }
    public SaleOrderBucket Bucket { get; set; }
    public string CustomerPO { get; set; }
    public bool AdvanceBillingInvoice { get; set; }
    public DateTime? POSInvoiceDate { get; set; }
    public DateTime? DateOfShipping { get; set; }
    public long[] CustomerContactCardIds { get; set; }
    public string Email { get; set; }
    public SaleOrderType SaleOrderType { get; set; }
    /// <summary>
    /// Only ShippingMethod is exchanged as JSON. This id is skipped in both directions and has to
    /// be set in code.
    /// </summary>
    [JsonIgnore]
    public long? ShippingMethodId { get; set; }
    public NameDto ShippingMethod { get; set; }
    public string ShippingInstructions { get; set; }
    public decimal? DiscountAmount { get; set; }
    public decimal? DiscountRate { get; set; }
    public bool DiscountTaxable { get; set; }
    public bool RequireCustomerAcknowledgment { get; set; }

    public bool ShowItemAmountOnWebAndPdf { get; set; }
    public bool HideItemNameOnPdf { get; set; }
    public bool HideItemImageOnPdf { get; set; }
    public bool IsPaymentTermManualOverride { get; set; }
    public bool CheckOtherStores { get; set; }
    public bool HoldOrder { get; set; }
    public bool IsPickUpOrder { get; set; }
    public bool UseCustomerAddressOnPo { get; set; }
    public bool ShowOrderTotalOnWebAndPdf { get; set; }
    public bool AutomaticEmailConfirmation { get; set; }
    public string CheckPriceCostJson { get; set; }
    /// <summary>
    /// The constructor does not set Notes, so it stays null until assigned, unlike OrderAddresses,
    /// Brands and the other collections it fills.
    /// </summary>
    public IList<OrderNoteDto> Notes { get; set; }
    public long? ZoneId { get; set; }
    public long? WarehouseId { get; set; }
    public NameDto Warehouse { get; set; }
    public long? AllocationWarehouseId { get; set; }
    public CurrencyDto Currency { get; set; }
    public decimal? ExchangeRate { get; set; }

    /// <summary>
    /// Declared as List here, whereas SaleOrderWebContract declares OrderAddresses as IList.
    /// </summary>
    public List<OrderAddressDto> OrderAddresses { get; set; }
    public List<BrandDto> Brands { get; set; }
    public List<NameDescriptionDto> Categories { get; set; }
    public List<LabelDto> Labels { get; set; }
    public IList<CustomDictionaryOrderValueModel> CustomDictionaries { get; set; }
    public IList<CustomFieldValueModel> CustomFields { get; set; }

    public bool RequestDelivery { get; set; }
    public bool ShowServiceItems { get; set; }
    public bool ChargeCC { get; set; }
    public bool DoNotDisplayOnShippingSchedule { get; set; }
    public bool DisallowShipPartially { get; set; }
    public bool BlindShipping { get; set; }
    public SaleOrderInventoryStatus InventoryStatus { get; set; }
    public long? UserId { get; set; }
    /// <summary>
    /// Mirrors UserId under a second name and is hidden from JSON, so only UserId travels in
    /// payloads.
    /// </summary>
    [JsonIgnore]
    public long? AssignedUserId => UserId;
    public long? CarrierId { get; set; }
    public bool Urgent { get; set; }
    public bool OpenComparePricingOnProcess { get; set; }
    public DriverListDto Driver { get; set; }
    /// <summary>
    /// Read from Driver, so it is null when no driver is attached. It is hidden from JSON.
    /// </summary>
    [JsonIgnore]
    public long? DriverId => Driver?.Id;
    /// <summary>
    /// Nullable, so an unset value can be told apart from an explicit false.
    /// </summary>
    public bool? OverrideOnHold { get; set; }
    public long? CashRegisterId { get; set; }
    public long? CashRegisterActivityLogId { get; set; }
    public long? DiscountCampaignId { get; set; }
    public Guid InternalUniqueId { get; set; }
    /// <summary>
    /// Expenses, LandedOrderLinkedToDocuments and AltSalesReps also start null.
    /// </summary>
    public IList<SaleOrderItemDto> Expenses { get; set; }
    public IList<LandedCostOrderLinkedDocumentModel> LandedOrderLinkedToDocuments { get; set; }
    public OrderPaymentTermSettingsDto OrderPaymentTermSettings { get; set; }
    public List<SalesRepresentativeDto> AltSalesReps { get; set; }

    public DateTime? PODate { get; set; }
    public bool SplitShipping { get; set; }
    public SaleOrderSplitShippingModel SaleOrderSplitShippingInfo { get; set; }
    public long? OrderChecklistId { get; set; }
    public long? SplittedFromId { get; set; }

    /// <summary>
    /// Returns the order number as text, which is null when Number is unset.
    /// </summary>
    public override string ToString()
    {
        return Number;
    }
}
