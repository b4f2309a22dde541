/*
 * Cached company settings whose Json holds a CompanySettingsDto. It adds no columns.
 */
using OMS.Client.Data.Entities.Base;
using OMS.Models.Shared.Settings;

namespace OMS.Client.Data.Entities;

public class CompanySettingsEntity : ClientBaseEntity<CompanySettingsDto>
{
    public CompanySettingsEntity()
    {}
}
