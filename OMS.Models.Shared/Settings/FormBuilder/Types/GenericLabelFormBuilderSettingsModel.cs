/*
 * Settings model for a generic label with two captioned fields, "Box" and "Location Tag"; it keeps
 * the base's empty InitAdditionalSettings.
 */
using OMS.Models.Shared.Settings.FormBuilder;
using System.ComponentModel;

namespace OMS.Models.Shared.Settings.FormBuilder.Types
{
    public class GenericLabelFormBuilderSettingsModel : FormBuilderSettingsBaseModel
    {
        [Description("Box")]
        public FormBuilderSettingsItemModel PackagingName { get; set; }

        [Description("Location Tag")]
        public FormBuilderSettingsItemModel LocationTag { get; set; }
    }
}
