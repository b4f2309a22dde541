/*
 * Base for form builder settings models, offering an empty, overridable initialization hook.
 */
namespace OMS.Models.Shared.Settings.FormBuilder.Types
{
    public class FormBuilderSettingsBaseModel : IFormBuilderSettingsModel
    {
        public virtual void InitAdditionalSettings()
        {
        }
    }
}
