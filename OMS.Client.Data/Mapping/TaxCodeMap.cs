/*
 * Maps TaxCodeEntity to the TaxCodes table using only the shared client columns.
 */
using OMS.Client.Data.Core;
using OMS.Client.Data.Entities;
using FluentNHibernate.Mapping;

namespace OMS.Client.Data.Mapping;

public class TaxCodeMap : ClassMap<TaxCodeEntity>
{
    public TaxCodeMap()
    {
        Table("[TaxCodes]");

        this.MapClientBase();
    }
}
