/*
 * Contract for ship order log data: customer and shipping references, dates, carrier, tracking and
 * LTL details, and order flags. Every member is get-only, and the id comes from IIdModel.
 */
using OMS.Shared.Common.Models;

namespace OMS.Models.Shared.ShipOrder;

public interface IShipOrderLogDto : IIdModel
{
    string SONumber { get; }
    long? CustomerId { get; }
    long? ShipToId { get; }
    string BuyerName { get; }
    long? WarehouseId { get; }
    DateTime? SplitShipmentDate { get; }
    long? ShippingTypeId { get; }
    long? DriverId { get; }
    long? OrderChecklistId { get; }
    long? ShippingZoneId { get; }
    long? TruckTypeId { get; }
    DateTime? CancelDate { get; }
    string ShippingInstructions { get; }
    DateTime? PickupDate { get; }
    long? CarrierId { get; }
    string TrackingNumber { get; }
    DateTime? ActualShipDate { get; }
    string TrailerNumber { get; }
    string SealNumber { get; }
    string PickupNumber { get; }
    long? ShippingMethodId { get; }
    /// <summary>
    /// Held as a string rather than a number, unlike LtlNumOfPallets, so any arithmetic on it needs
    /// parsing first.
    /// </summary>
    string AmountToCollect { get; }
    string TermsAndConditions { get; }
    decimal? LtlNumOfPallets { get; }
    bool PrintDifferentBol { get; }
    long? LtlPaymentTermId { get; }
    string LtlSpecialInstructions { get; }
    long? VendorCarrierId { get; }
    bool AddOn { get; }
    bool HoldOrder { get; }
    bool DoNotDisplayOnShippingSchedule { get; }
    bool DisallowShipPartially { get; }
}
