/*
 * Declares eighteen lead list columns, each a FormBuilderSettingsItemModel with a
 * DescriptionAttribute caption. Action entries such as Create Project and Delete are declared the
 * same way as the data columns.
 */
using System.ComponentModel;

namespace OMS.Models.Shared.Settings.FormBuilder.Types;

/// <summary>
/// Columns of the lead list screen.
/// </summary>
public class LeadListFormBuilderSettingsModel : FormBuilderSettingsBaseModel
{
    [Description("Lead Status")]
    public FormBuilderSettingsItemModel LeadStatus { get; set; }

    /// <summary>
    /// Task Assignee, Due Date, Reminder and Created have no counterpart on
    /// LeadEditFormBuilderSettingsModel, so they are configured only here.
    /// </summary>
    [Description("Task Assignee")]
    public FormBuilderSettingsItemModel TaskAssignee { get; set; }

    [Description("Engagement Level")]
    public FormBuilderSettingsItemModel EngagementLevel { get; set; }

    [Description("Sales Rep")]
    public FormBuilderSettingsItemModel SalesRep { get; set; }

    [Description("Company")]
    public FormBuilderSettingsItemModel Company { get; set; }

    [Description("Lead Type")]
    public FormBuilderSettingsItemModel LeadType { get; set; }

    [Description("Lead Value")]
    public FormBuilderSettingsItemModel LeadValue { get; set; }

    [Description("Lead Source")]
    public FormBuilderSettingsItemModel LeadSource { get; set; }

    [Description("Created")]
    public FormBuilderSettingsItemModel Created { get; set; }

    [Description("Due Date")]
    public FormBuilderSettingsItemModel DueDate { get; set; }

    [Description("Notes")]
    public FormBuilderSettingsItemModel Notes { get; set; }

    [Description("Reminder")]
    public FormBuilderSettingsItemModel Reminder { get; set; }

    [Description("Zone")]
    public FormBuilderSettingsItemModel Zone { get; set; }

    /// <summary>
    /// Contact Name and Contact are distinct columns with distinct captions.
    /// </summary>
    [Description("Contact Name")]
    public FormBuilderSettingsItemModel ContactName { get; set; }

    [Description("Contact")]
    public FormBuilderSettingsItemModel Contact { get; set; }

    [Description("Address")]
    public FormBuilderSettingsItemModel Address { get; set; }

    /// <summary>
    /// Create Project and Delete are actions, not data columns, yet they use the same settings item
    /// type as every other entry.
    /// </summary>
    [Description("Create Project")]
    public FormBuilderSettingsItemModel CreateProject { get; set; }

    [Description("Delete")]
    public FormBuilderSettingsItemModel Delete { get; set; }
}
