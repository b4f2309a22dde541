/*
 * Task states for a simple work order; only the three working states carry a color.
 */
using System.ComponentModel;
using OMS.Shared.Common.Attributes;

namespace OMS.Shared.Common.Enums.WorkOrder.Simple;

/// <summary>
/// Unlike SimpleWorkOrderStatus, All has an empty description here.
/// </summary>
public enum SimpleWorkOrderTaskStatus
{
    [Description("")]
    All = -1,

    [StatusColor("#757575")]
    [Description("Not Started")]
    NotStarted = 0,

    [StatusColor("#2196F3")]
    [Description("In Process")]
    InProcess = 1,

    [StatusColor("#4CAF50")]
    [Description("Completed")]
    Completed = 2,
    /// <summary>
    /// None is 3, not zero, so an unset task defaults to NotStarted.
    /// </summary>
    [Description("None")]
    None = 3,
}
