/*
 * Maps MerchantSettingsEntity to the MerchantSettings table using only the shared base and client
 * columns.
 */
using OMS.Client.Data.Core;
using OMS.Client.Data.Entities;
using FluentNHibernate.Mapping;

namespace OMS.Client.Data.Mapping;

public class MerchantSettingsMap : ClassMap<MerchantSettingsEntity>
{
    public MerchantSettingsMap()
    {
        Table("[MerchantSettings]");

        this.MapClientBase();
    }
}
