/*
 * Carries the full ship order save request from the web client. It holds ship, cancel and pickup
 * dates, shipping type and method, carrier, buyer, ship-to, truck, driver, tracking and LTL
 * fields, and lists of shipped items, packaging, categories, brands, addresses and notes. It
 * implements ICategoryRelation, IBrandRelation, IHaveAddress and ITargetNotes, so it can be passed
 * wherever those interfaces are expected. Unlike SaveShipOrderShortWebContract, it has no shipping
 * zone or amount to collect.
 */
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Dictionaries.Brand;
using OMS.Models.Shared.Dictionaries.Carrier;
using OMS.Models.Shared.Interfaces;
using OMS.Models.Shared.Notes;
using OMS.Models.Shared.OrderAddress;
using OMS.Models.Shared.Packing;
using OMS.Shared.Common.Models.Address;

namespace OMS.Models.Shared.ShipOrder.Save;

public class SaveShipOrderWebContract : BaseDto, ICategoryRelation, IBrandRelation, IHaveAddress, ITargetNotes
{
    public DateTime? ActualShipDate { get; set; }

    public DateTime? ShipDate { get; set; }

    public DateTime? CancelDate { get; set; }

    public DateTime? PickupDate { get; set; }

    public long? ShippingTypeId { get; set; }

    public CarrierDto? Carrier { get; set; }

    public string? TermsAndConditions { get; set; }

    public string? BuyerName { get; set; }

    public long? ShipToId { get; set; }

    public long? TruckTypeId { get; set; }

    public string? TrackingNumber { get; set; }

    public long? ScacCodeId { get; set; }

    public decimal? LtlNumOfPallets { get; set; }

    public string? PickupNumber { get; set; }

    public long? DriverId { get; set; }

    public long? LtlPaymentTermId { get; set; }

    public long? ShippingMethodId { get; set; }

    /// <summary>
    /// ShippedList and every list below start null even though their types are non-nullable, so
    /// each must be set before it is read.
    /// </summary>
    public List<UpdateShipOrderItemContract> ShippedList { get; set; } = null!;

    public IList<ShipOrderPackingItemDto> Packaging { get; set; } = null!;

    public List<NameDescriptionDto> Categories { get; set; } = null!;

    public List<BrandDto> Brands { get; set; } = null!;

    public IList<OrderAddressDto> OrderAddresses { get; set; } = null!;

    public IList<OrderNoteDto> Notes { get; set; } = null!;
}
