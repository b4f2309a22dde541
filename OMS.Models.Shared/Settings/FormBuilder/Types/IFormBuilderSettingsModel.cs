/*
 * Contract for form builder settings models that can set up their additional settings.
 */
namespace OMS.Models.Shared.Settings.FormBuilder.Types;

public interface IFormBuilderSettingsModel
{
    public void InitAdditionalSettings();
}
