/*
 * One bill-of-material line in a production request availability check. It holds the needed
 * quantity, the quantity in stock and a marker dimension flag.
 */
using OMS.Models.Shared.Base;

namespace OMS.Models.Shared.ProductionRequest;

public class ProductionRequestInventoryAvailabilityBillOfMaterialInfo : NameDto
{
    public decimal? Qty { get; set; }

    public decimal? QtyInStock { get; set; }

    public bool UseMarkerDimension { get; set; }

    /// <summary>
    /// Copies Id, Name, both quantities and the marker flag into a new object; other members
    /// inherited from NameDto keep their default values.
    /// </summary>
    public ProductionRequestInventoryAvailabilityBillOfMaterialInfo Clone()
    {
        return new ProductionRequestInventoryAvailabilityBillOfMaterialInfo
        {
            Id = this.Id,
            Name = this.Name,
            Qty = this.Qty,
            QtyInStock = this.QtyInStock,
            UseMarkerDimension = UseMarkerDimension
        };
    }
}
