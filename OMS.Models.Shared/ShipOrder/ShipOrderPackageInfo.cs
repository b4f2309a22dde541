/*
 * Extends a NameDto with the package item id, ship order item id, item quantity and weight.
 */
using OMS.Models.Shared.Base;

namespace OMS.Models.Shared.ShipOrder;

public class ShipOrderPackageInfo : NameDto
{
    public long PackageItemId { get; set; }

    public long ShipOrderItemId { get; set; }

    public decimal? ItemQty { get; set; }

    public decimal? Weight { get; set; }
}
