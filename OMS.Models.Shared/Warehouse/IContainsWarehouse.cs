/*
 * Model holding an optional warehouse id plus its name reference.
 */
using OMS.Models.Shared.Base;

namespace OMS.Models.Shared.Warehouse;

public interface IContainsWarehouse
{
    public long? WarehouseId { get; set; }
    public NameDto? Warehouse { get; set; }
}
