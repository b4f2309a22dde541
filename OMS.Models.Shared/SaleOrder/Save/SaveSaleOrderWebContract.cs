/*
 * Defines a sale order save request. SaveSaleOrderWebContract wraps a SaleOrderWebContract header
 * with its lines, payment, requested sub-status, hold reason, actions and an account lock override
 * reason. Each SaleOrderWebContract property name also appears on SaveSaleOrderDto. The header
 * sends plain ids such as ShippingMethodId where SaveSaleOrderDto exchanges a nested object, and
 * its trailing collections start empty rather than null.
 */
using Newtonsoft.Json;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.Dictionaries.Brand;
using OMS.Models.Shared.Dictionaries.CustomDictionary;
using OMS.Models.Shared.Dictionaries.CustomField;
using OMS.Models.Shared.Dictionaries.Driver;
using OMS.Models.Shared.Dictionaries.Label;
using OMS.Models.Shared.Dictionaries.SaleRep;
using OMS.Models.Shared.Interfaces;
using OMS.Models.Shared.Notes;
using OMS.Models.Shared.OrderAddress;
using OMS.Models.Shared.OrderPaymentTerm;
using OMS.Models.Shared.Payment.Save;
using OMS.Models.Shared.SaleOrder.Save.SplitShipping;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.SaleOrder;
using OMS.Shared.Common.Models;
using OMS.Shared.Common.Models.Address;
using OMS.Shared.Common.Models.Enums;

namespace OMS.Models.Shared.SaleOrder.Save;

/// <summary>
/// Unlike SaveSaleOrderModel, this wrapper has no BaseDto base. It carries Actions and
/// AccountLockOverrideReason but no OnAccountMode, IsQuickSave or work order.
/// </summary>
public class SaveSaleOrderWebContract
{
    public SaleOrderWebContract SaleOrder { get; set; }
    public IList<SaleOrderItemDto> OrderItems { get; set; }
    public PaymentForOrderContract Payment { get; set; }
    public SaleOrderRequestedSubStatus SaleOrderRequestedSubStatus { get; set; }
    public OrderHoldOnReason OrderHoldOnReason { get; set; }
    /// <summary>
    /// Newtonsoft.Json neither reads nor writes IsHold, so under that serializer it has to be set
    /// in code.
    /// </summary>
    [JsonIgnore]
    public bool IsHold { get; set; }
    public IList<ActionModel> Actions { get; set; }
    public bool ForceCreatePickOrder { get; set; }
    public bool HasValidationErrors { get; set; }
    public string AccountLockOverrideReason { get; set; }
}

public class SaleOrderWebContract : BaseDto, ICategoryRelation, IBrandRelation, IHaveAddress, ITargetNotes
{
    public long? CustomerId { get; set; }
    public long? ECommerceChannelId { get; set; }
    public bool AssignEcommerceChannelToCustomer { get; set; }

    public string Number { get; set; }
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
    /// <summary>
    /// Country travels as a NameDto, as in SaveSaleOrderDto, where CountryId is derived from it.
    /// </summary>
    public NameDto Country { get; set; }
    public long? TruckTypeId { get; set; }
    public DriverListDto Driver { get; set; }
    public long? ShipToId { get; set; }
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
    /// <summary>
    /// Unlike the collections at the end of the class, this array is not initialized and is null
    /// until set.
    /// </summary>
    public long[] CustomerContactCardIds { get; set; }
    public string Email { get; set; }
    public SaleOrderType SaleOrderType { get; set; }
    /// <summary>
    /// Sent as a plain id, whereas SaveSaleOrderDto skips its ShippingMethodId in JSON and
    /// exchanges ShippingMethod instead.
    /// </summary>
    public long? ShippingMethodId { get; set; }
    public decimal? DiscountAmount { get; set; }
    public decimal? DiscountRate { get; set; }
    public bool DiscountTaxable { get; set; }
    public bool RequireCustomerAcknowledgment { get; set; }
    public bool HoldOrder { get; set; }
    public long? ZoneId { get; set; }
    public long? WarehouseId { get; set; }
    public long? AllocationWarehouseId { get; set; }
    public bool ShowOrderTotalOnWebAndPdf { get; set; }
    public bool ShowItemAmountOnWebAndPdf { get; set; }
    public bool HideItemNameOnPdf { get; set; }
    public bool HideItemImageOnPdf { get; set; }
    public bool IsPaymentTermManualOverride { get; set; }
    public bool DisallowShipPartially { get; set; }
    public bool BlindShipping { get; set; }
    public bool DoNotDisplayOnShippingSchedule { get; set; }
    public bool ChargeCC { get; set; }
    public SaleOrderInventoryStatus InventoryStatus { get; set; }
    public bool IsPickUpOrder { get; set; }
    public long? CarrierId { get; set; }
    /// <summary>
    /// Nullable, so leaving it out of the payload is distinguishable from sending false.
    /// </summary>
    public bool? OverrideOnHold { get; set; }
    public bool CheckOtherStores { get; set; }
    public bool UseCustomerAddressOnPo { get; set; }
    public bool SplitShipping { get; set; }
    public SaleOrderSplitShippingModel SaleOrderSplitShippingInfo { get; set; }
    /// <summary>
    /// Sent as an object. SaveSaleOrderDto derives its PhoneContactCardId from the same property.
    /// </summary>
    public CustomerContactCardShortDto PhoneContactCard { get; set; }
    public bool AdvanceBillingInvoice { get; set; }
    public bool OpenComparePricingOnProcess { get; set; }
    public bool AutomaticEmailConfirmation { get; set; }
    public List<SalesRepresentativeDto> AltSalesReps { get; set; }
    public OrderPaymentTermSettingsDto OrderPaymentTermSettings { get; set; }
    public long? SplittedFromId { get; set; }

    /// <summary>
    /// These start empty, so a payload that omits them still leaves usable lists. OrderAddresses is
    /// an IList here but a List on SaveSaleOrderDto.
    /// </summary>
    public IList<OrderAddressDto> OrderAddresses { get; set; } = [];
    public IList<OrderNoteDto> Notes { get; set; } = [];
    public List<LabelDto> Labels { get; set; } = [];
    public List<BrandDto> Brands { get; set; } = [];
    public List<NameDescriptionDto> Categories { get; set; } = [];
    public IList<SaleOrderItemDto> Expenses { get; set; } = [];
    public IList<CustomDictionaryOrderValueModel> CustomDictionaries { get; set; } = [];
    public IList<CustomFieldValueModel> CustomFields { get; set; } = [];

    /// <summary>
    /// Returns the order number, which is null when Number is unset.
    /// </summary>
    public override string ToString()
    {
        return Number;
    }
}
