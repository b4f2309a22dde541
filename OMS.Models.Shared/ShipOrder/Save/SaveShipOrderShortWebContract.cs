/*
 * Carries a shorter ship order save request from the web client. It holds dates, carrier,
 * tracking, SCAC, LTL pallet count, pickup number, zone, amount to collect, and lists of
 * addresses, notes and packaging. It implements IHaveAddress and ITargetNotes.
 */
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Dictionaries.Carrier;
using OMS.Models.Shared.Interfaces;
using OMS.Models.Shared.Notes;
using OMS.Models.Shared.OrderAddress;
using OMS.Models.Shared.Packing;
using OMS.Shared.Common.Models.Address;

namespace OMS.Models.Shared.ShipOrder.Save;

public class SaveShipOrderShortWebContract : BaseDto, IHaveAddress, ITargetNotes
{
    public DateTime? ActualShipDate { get; set; }

    public DateTime? ShipDate { get; set; }

    public CarrierDto? Carrier { get; set; }

    public string? TrackingNumber { get; set; }

    public long? ScacCodeId { get; set; }

    public decimal? LtlNumOfPallets { get; set; }

    public string? PickupNumber { get; set; }

    public long? ShippingZoneId { get; set; }

    public string? AmountToCollect { get; set; }

    /// <summary>
    /// Starts null even though its type is non-nullable, and so do Notes and Packaging.
    /// </summary>
    public IList<OrderAddressDto> OrderAddresses { get; set; } = null!;

    public IList<OrderNoteDto> Notes { get; set; } = null!;

    public IList<ShipOrderPackingItemDto> Packaging { get; set; } = null!;
}
