/*
 * Maps CustomerPriceLevelEntity to CustomerPriceLevels. It uses MapBase rather than MapClientBase,
 * so Name stays unmapped while RemoteId and Json are mapped by hand.
 */
using OMS.Client.Data.Core;
using OMS.Client.Data.Entities;
using FluentNHibernate.Mapping;

namespace OMS.Client.Data.Mapping;

public class CustomerPriceLevelMap : ClassMap<CustomerPriceLevelEntity>
{
    public CustomerPriceLevelMap()
    {
        Table("[CustomerPriceLevels]");

        this.MapBase();

        Map(x => x.RemoteId);
        Map(x => x.Json).Column("[Json]");
        Map(x => x.CustomerId);
        Map(x => x.ItemId);


        // The references reuse the CustomerId and ItemId columns and are read-only, so only the
        // scalar ids decide the stored values.
        References(x => x.Customer)
            .Column("[CustomerId]")
            .ReadOnly();

        References(x => x.Item)
            .Column("[ItemId]")
            .ReadOnly();
    }
}
