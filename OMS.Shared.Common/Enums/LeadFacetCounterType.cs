/*
 * Names lead filter facets. Each member carries identical Name and Description text, and None is
 * zero.
 */
using System.ComponentModel;
using OMS.Shared.Common.Attributes;

namespace OMS.Shared.Common.Enums;

public enum LeadFacetCounterType
{
    [Description("None")]
    [Name("None")]
    None = 0,

    [Description("Attention Needed Only")]
    [Name("Attention Needed Only")]
    AttentionNeededOnly = 1,

    [Description("No Attention Needed Only")]
    [Name("No Attention Needed Only")]
    NoAttentionNeededOnly = 2,

    /// <summary>
    /// DueToday, Late and DueNext30Days (3 to 5) group the due-date facets. ShowAll and
    /// TaskAssignee follow at 6 and 7.
    /// </summary>
    [Description("Due Today")]
    [Name("Due Today")]
    DueToday = 3,

    [Description("Late")]
    [Name("Late")]
    Late = 4,

    [Description("Due next 30 days")]
    [Name("Due next 30 days")]
    DueNext30Days = 5,

    [Description("Show All")]
    [Name("Show All")]
    ShowAll = 6,

    [Description("Task Assignee")]
    [Name("Task Assignee")]
    TaskAssignee = 7,
}
