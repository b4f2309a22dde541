/*
 * Declares eight captions for the location tags screens, each a FormBuilderSettingsItemModel with
 * a DescriptionAttribute label. The class carries data only.
 */
using System.ComponentModel;

namespace OMS.Models.Shared.Settings.FormBuilder.Types;

/// <summary>
/// Captions of the location tags screens.
/// </summary>
public class LocationTagsFormBuilderSettingsModel : FormBuilderSettingsBaseModel
{
    [Description("Section Title")]
    public FormBuilderSettingsItemModel SectionTitle { get; set; }

    /// <summary>
    /// Singular and plural forms are separate items (Zone Singular and Zones, Box Singular and
    /// Boxes), so each wording can be set on its own.
    /// </summary>
    [Description("Zone Singular")]
    public FormBuilderSettingsItemModel ZoneSingular { get; set; }

    [Description("Zones")]
    public FormBuilderSettingsItemModel Zones { get; set; }

    [Description("Box Singular")]
    public FormBuilderSettingsItemModel BoxSingular { get; set; }

    [Description("Boxes")]
    public FormBuilderSettingsItemModel Boxes { get; set; }

    [Description("Note")]
    public FormBuilderSettingsItemModel Note { get; set; }

    [Description("Total Boxes")]
    public FormBuilderSettingsItemModel TotalBoxes { get; set; }

    [Description("Add New Zone")]
    public FormBuilderSettingsItemModel AddNewZone { get; set; }
}
