/*
 * Maps WarehouseEntity to the Warehouses table using only the shared client columns.
 */
using OMS.Client.Data.Core;
using OMS.Client.Data.Entities;
using FluentNHibernate.Mapping;

namespace OMS.Client.Data.Mapping;

public class WarehouseMap : ClassMap<WarehouseEntity>
{
    public WarehouseMap()
    {
        Table("[Warehouses]");

        this.MapClientBase();
    }
}
