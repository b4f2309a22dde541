/*
 * Cached module settings whose Json holds a ModuleSettingDto. It adds no columns.
 */
using OMS.Client.Data.Entities.Base;
using OMS.Models.Shared.Modules;

namespace OMS.Client.Data.Entities;

public class ModuleSettingsEntity : ClientBaseEntity<ModuleSettingDto>
{
    public ModuleSettingsEntity()
    {}
}
