namespace OMS.Models.Shared.Settings.FormBuilder.Types;

/// <summary>
/// Settings section of the user task list screen. No caller reads a member of it, so it declares none.
/// </summary>
public class UserTaskListFormBuilderSettingsModel : FormBuilderSettingsBaseModel
{
}
