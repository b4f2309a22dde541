/*
 * Maps CustomerEntity to Customers with the shared client columns plus the WalkIn and MainPhone
 * columns.
 */
using OMS.Client.Data.Core;
using OMS.Client.Data.Entities;
using FluentNHibernate.Mapping;

namespace OMS.Client.Data.Mapping;

public class CustomerMap : ClassMap<CustomerEntity>
{
    public CustomerMap()
    {
        Table("[Customers]");

        this.MapClientBase();

        Map(x => x.WalkIn);
        Map(x => x.MainPhone);
    }
}
