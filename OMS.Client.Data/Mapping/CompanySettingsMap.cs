/*
 * Maps CompanySettingsEntity to the CompanySettings table using only the shared base and client
 * columns.
 */
using OMS.Client.Data.Core;
using OMS.Client.Data.Entities;
using FluentNHibernate.Mapping;

namespace OMS.Client.Data.Mapping;

public class CompanySettingsMap : ClassMap<CompanySettingsEntity>
{
    public CompanySettingsMap()
    {
        Table("[CompanySettings]");

        this.MapClientBase();
    }
}
