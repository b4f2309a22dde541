/*
 * Maps SaleRepresentativeEntity to the SaleRepresentatives table using only the shared base and
 * client columns.
 */
using OMS.Client.Data.Core;
using OMS.Client.Data.Entities;
using FluentNHibernate.Mapping;

namespace OMS.Client.Data.Mapping;

public class SaleRepresentativeMap : ClassMap<SaleRepresentativeEntity>
{
    public SaleRepresentativeMap()
    {
        Table("[SaleRepresentatives]");

        this.MapClientBase();
    }
}
