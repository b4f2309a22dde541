/*
 * Maps GiftCardEntity to GiftCards with the shared client columns plus a Number column.
 */
using OMS.Client.Data.Core;
using OMS.Client.Data.Entities;
using FluentNHibernate.Mapping;

namespace OMS.Client.Data.Mapping;

public class GiftCardMap : ClassMap<GiftCardEntity>
{
    public GiftCardMap()
    {
        Table("[GiftCards]");

        this.MapClientBase();

        Map(x => x.Number);
    }
}
