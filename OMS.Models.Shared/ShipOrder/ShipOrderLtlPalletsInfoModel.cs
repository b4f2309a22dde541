/*
 * Gathers the LTL pallet info for one ship order, named by a NameDto. It holds weight and case
 * totals, carrier, tracking, SCAC, pickup, trailer and seal numbers, special instructions, pallet
 * counts, packing items and pallet ids.
 */
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Dictionaries.Carrier;
using OMS.Models.Shared.Dictionaries.DynamicDictionary;
using OMS.Models.Shared.Packing;

namespace OMS.Models.Shared.ShipOrder;

public class ShipOrderLtlPalletsInfoModel
{
    public NameDto ShipOrder { get; set; } = null!;

    public decimal? TotalWeight { get; set; }

    public decimal? CasesTotal { get; set; }

    public CarrierDto? Carrier { get; set; }

    public string? TrackingNumber { get; set; }

    public DynamicDictionaryItemDto? ScacCode { get; set; }

    public string? PickupNumber { get; set; }

    public string? TrailerNumber { get; set; }

    public string? SealNumber { get; set; }

    public string? SpecialInstructions { get; set; }

    public decimal? LtlNumOfPallets { get; set; }

    /// <summary>
    /// PackingItems and ShipOrderItemPalletIds start null even though their types are non-nullable,
    /// so they must be assigned before use.
    /// </summary>
    public IList<ShipOrderPackingItemDto> PackingItems { get; set; } = null!;

    public long? VendorCarrierId { get; set; }

    public IList<long> ShipOrderItemPalletIds { get; set; } = null!;

    public decimal? NumOfPallets { get; set; }
}
