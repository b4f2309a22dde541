/*
 * Holds the LTL pallet data saved for one ship order, which is identified by the Id inherited from
 * IdModel. It covers tracking, pickup, trailer and seal numbers, carrier and SCAC code, weight and
 * case totals, and the pallet list.
 */
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Dictionaries.Carrier;
using OMS.Models.Shared.Dictionaries.DynamicDictionary;
using OMS.Models.Shared.Packing;

namespace OMS.Models.Shared.ShipOrder.Save;

public class SaveShipOrderLtlPalletsModel : IdModel
{
    public string? TrackingNumber { get; set; }

    public DynamicDictionaryItemDto? ScacCode { get; set; }

    public string? PickupNumber { get; set; }

    /// <summary>
    /// Starts null even though its type is non-nullable, so the sender must fill it.
    /// </summary>
    public IList<ShipOrderPackingItemDto> Pallets { get; set; } = null!;

    public long? CarrierVendorId { get; set; }

    public string? TrailerNumber { get; set; }

    public string? SealNumber { get; set; }

    public string? SpecialInstructions { get; set; }

    public CarrierDto? Carrier { get; set; }

    public decimal? TotalWeight { get; set; }

    public decimal? CasesTotal { get; set; }

    public long? PickOrderId { get; set; }
}
