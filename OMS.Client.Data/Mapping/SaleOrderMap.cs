/*
 * Maps SaleOrderEntity to SaleOrders with the shared client columns. It adds the sync, draft and
 * temporary flags and the two extra JSON columns, which are not bracketed.
 */
using OMS.Client.Data.Core;
using OMS.Client.Data.Entities;
using FluentNHibernate.Mapping;

namespace OMS.Client.Data.Mapping;

public class SaleOrderMap : ClassMap<SaleOrderEntity>
{
    public SaleOrderMap()
    {
        Table("[SaleOrders]");

        this.MapClientBase();
        
        Map(x => x.SyncedToLive);
        
        Map(x => x.MerchantJson);
        Map(x => x.SalesModelJson);

        Map(x => x.SaveDraft);
        Map(x => x.TemporaryOrder);
    }
}
