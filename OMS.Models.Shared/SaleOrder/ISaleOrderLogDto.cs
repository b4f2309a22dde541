/*
 * Contract for sale order log data: order type, status, display and shipping flags, key dates and
 * optional reference ids. The record id comes from IIdModel. A null id means no reference is set.
 */
using OMS.Shared.Common.Enums.SaleOrder;
using OMS.Shared.Common.Models;

namespace OMS.Models.Shared.SaleOrder;

public interface ISaleOrderLogDto : IIdModel
{
    SaleOrderType SaleOrderType { get; }
    bool HoldOrder { get; }
    bool ChargeCC { get; }
    bool DoNotDisplayOnShippingSchedule { get; }
    bool RequireCustomerAcknowledgment { get; }
    bool ShowOrderTotalOnWebAndPdf { get; }
    bool AutomaticEmailConfirmation { get; }
    bool ShowItemAmountOnWebAndPdf { get; }
    bool DisallowShipPartially { get; }
    bool BlindShipping { get; }
    /// <summary>
    /// Status is the only member with a setter. Code holding only this interface can change the
    /// status but nothing else.
    /// </summary>
    SaleOrderStatus Status { get; set; }
    bool OpenComparePricingOnProcess { get; }
    bool AdvanceBillingInvoice { get; }
    string ShippingInstructions { get; }
    bool HideItemNameOnPdf { get; }
    bool HideItemImageOnPdf { get; }
    DateTime? PODate { get; }
    DateTime? CancelDate { get; }
    DateTime? PickupDate { get; }
    DateTime? ShipmentDate { get; }
    long? AssignedUserId { get; }
    long? WarehouseId { get; }
    long? AllocationWarehouseId { get; }
    long? PhoneContactCardId { get; }
    long? CountryId { get; }
    long? DriverId { get; }
    long? TaxItemId { get; }
    long? ZoneId { get; }
    long? ShippingTypeId { get; }
    long? ShipToId { get; }
    long? TruckTypeId { get; }
}
