/*
 * Declares thirteen lead edit fields, each a FormBuilderSettingsItemModel labeled through
 * DescriptionAttribute. The class holds data only and inherits everything else from
 * FormBuilderSettingsBaseModel.
 */
using System.ComponentModel;

namespace OMS.Models.Shared.Settings.FormBuilder.Types;

/// <summary>
/// Fields of the lead edit screen.
/// </summary>
public class LeadEditFormBuilderSettingsModel : FormBuilderSettingsBaseModel
{
    /// <summary>
    /// Several captions here, such as Lead Type, Sales Rep, Company, Zone and Lead Status, also
    /// appear on LeadListFormBuilderSettingsModel. They are still separate properties in separate
    /// classes, and nothing here links them.
    /// </summary>
    [Description("Lead Type")]
    public FormBuilderSettingsItemModel LeadType { get; set; }

    [Description("Sales Rep")]
    public FormBuilderSettingsItemModel SalesRep { get; set; }

    [Description("Company")]
    public FormBuilderSettingsItemModel Company { get; set; }

    [Description("Address")]
    public FormBuilderSettingsItemModel Address { get; set; }

    /// <summary>
    /// Contact Name, Phone and Email are three separate items rather than the single Contact column
    /// the lead list uses.
    /// </summary>
    [Description("Contact Name")]
    public FormBuilderSettingsItemModel ContactName { get; set; }

    [Description("Phone")]
    public FormBuilderSettingsItemModel Phone { get; set; }

    [Description("Email")]
    public FormBuilderSettingsItemModel Email { get; set; }

    [Description("Zone")]
    public FormBuilderSettingsItemModel Zone { get; set; }

    [Description("Lead Status")]
    public FormBuilderSettingsItemModel LeadStatus { get; set; }

    [Description("Engagement Level")]
    public FormBuilderSettingsItemModel EngagementLevel { get; set; }

    [Description("Main Note")]
    public FormBuilderSettingsItemModel MainNote { get; set; }

    [Description("Lead Source")]
    public FormBuilderSettingsItemModel LeadSource { get; set; }

    [Description("Lead Value")]
    public FormBuilderSettingsItemModel LeadValue { get; set; }
}
