/*
 * Purchase schedule item statuses with descriptions and status colors.
 */
using OMS.Shared.Common.Attributes;
using System.ComponentModel;

namespace OMS.Shared.Common.Enums.Crm;

public enum PurchaseScheduleItemStatus
{
    /// <summary>
    /// None's color is the named color Black, not a hex string like the others.
    /// </summary>
    [Description("None")]
    [StatusColor("Black")]
    None = 0,

    [Description("In progress")]
    [StatusColor("#2196F3")]
    InProgress = 1,

    [Description("Overview")]
    [StatusColor("#F44336")]
    Overview = 2,
}
