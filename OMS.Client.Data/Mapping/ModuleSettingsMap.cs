/*
 * Maps ModuleSettingsEntity to the ModuleSettings table using only the shared base and client
 * columns.
 */
using OMS.Client.Data.Core;
using OMS.Client.Data.Entities;
using FluentNHibernate.Mapping;

namespace OMS.Client.Data.Mapping;

public class ModuleSettingsMap : ClassMap<ModuleSettingsEntity>
{
    public ModuleSettingsMap()
    {
        Table("[ModuleSettings]");

        this.MapClientBase();
    }
}
