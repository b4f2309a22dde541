/*
 * Describes one vendor pick-up item: vendor, image, ordered and shipped quantities, case pack and
 * unit name, with name and description from NameDescriptionDto.
 */
using OMS.Models.Shared.Base;

namespace OMS.Models.Shared.ShipOrder;

public class ShipOrderVendorPickUpItemDto : NameDescriptionDto
{
    public long VendorId { get; set; }

    public string VendorName { get; set; } = null!;

    public long? ImageId { get; set; }

    public decimal Ordered { get; set; }

    public decimal ShippedQty { get; set; }

    public decimal? QtyCasePack { get; set; }

    public decimal? CasePack { get; set; }

    public string? UnitOfMeasureName { get; set; }
}
