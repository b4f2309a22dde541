/*
 * Maps TaxItemEntity to the TaxItems table using only the shared client columns.
 */
using OMS.Client.Data.Core;
using OMS.Client.Data.Entities;
using FluentNHibernate.Mapping;

namespace OMS.Client.Data.Mapping;

public class TaxItemMap : ClassMap<TaxItemEntity>
{
    public TaxItemMap()
    {
        Table("[TaxItems]");

        this.MapClientBase();
    }
}
