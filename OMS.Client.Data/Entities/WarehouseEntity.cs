/*
 * A cached warehouse whose Json holds a WarehouseDto. It adds no columns.
 */
using OMS.Client.Data.Entities.Base;
using OMS.Models.Shared.Warehouse;

namespace OMS.Client.Data.Entities;

public class WarehouseEntity : ClientBaseEntity<WarehouseDto>
{
    public WarehouseEntity()
    {}
}
