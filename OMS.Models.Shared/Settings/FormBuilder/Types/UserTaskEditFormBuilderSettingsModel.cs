namespace OMS.Models.Shared.Settings.FormBuilder.Types;

/// <summary>
/// Settings section of the user task edit screen. No caller reads a member of it, so it declares none.
/// </summary>
public class UserTaskEditFormBuilderSettingsModel : FormBuilderSettingsBaseModel
{
}
