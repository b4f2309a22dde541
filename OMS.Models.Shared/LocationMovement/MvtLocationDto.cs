/*
 * Location entry for a movement with its stock and available quantity, location type and the
 * pallets held there. The constructor sets Pallets to an empty list so callers can add pallets at
 * once.
 */
using System.Collections.Generic;
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Enums;

namespace OMS.Models.Shared.LocationMovement;

public class MvtLocationDto : NameDto
{
    public MvtLocationDto()
    {
        Pallets = new List<MvtLocationPalletDto>();
    }

    public decimal Qty { get; set; }

    public decimal AvailableQty { get; set; }

    public InventoryLocationType Type { get; set; }

    public IList<MvtLocationPalletDto> Pallets { get; set; }
}
