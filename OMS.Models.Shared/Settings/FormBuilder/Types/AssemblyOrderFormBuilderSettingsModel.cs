using System.ComponentModel;

namespace OMS.Models.Shared.Settings.FormBuilder.Types;

/// <summary>
/// Assembly order settings; only the box label print option.
/// </summary>
public class AssemblyOrderFormBuilderSettingsModel : FormBuilderSettingsBaseModel
{
    [Description("Print Box Label")]
    public FormBuilderSettingsItemModel PrintBoxLabel { get; set; }
}
