/*
 * Picks the kind of action log entry; Log, at 0, is the default.
 */
using System.ComponentModel;

namespace OMS.Shared.Common.Enums;

public enum ActionLogType
{
    [Description("Log")]
    Log, // default option
    [Description("Order Checklist")]
    OrderChecklist
}
