/*
 * Statuses of a cash register close report, each with a display description.
 */
using OMS.Shared.Common.Attributes;
using System.ComponentModel;

namespace OMS.Models.Shared.CashRegister.Report;

public enum CloseCashRegisterStatus
{
    /// <summary>
    /// None uses -1 and has no StatusColor, unlike the four statuses numbered 0 to 3 that follow.
    /// </summary>
    [Description("")]
    None = -1,

    [Description("Draft")]
    [StatusColor("#757575")]
    Draft = 0,

    [Description("Counted")]
    [StatusColor("#2196F3")]
    Counted = 1,

    [Description("Completed")]
    [StatusColor("#4CAF50")]
    Completed = 2,

    [Description("Filled")]
    [StatusColor("#F57C00")]
    Filled = 3,
}
