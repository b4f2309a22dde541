namespace OMS.Models.Shared;

/// <summary>
/// The company's current master settings.
/// </summary>
public class CompanyMasterSettingsDto
{
    public NonInventoryMasterSettingsDto NonInventoryMasterSettingsDto { get; set; }
}
