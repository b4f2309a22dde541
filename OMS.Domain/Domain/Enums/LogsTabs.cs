/*
 * Log tabs, with None at 0 and Description captions on the rest.
 */
using System.ComponentModel;

namespace OMS.Domain.Enums;

public enum LogsTabs
{
    None,
    [Description("General Logs")]
    General,
    [Description("Print Logs")]
    Print
}
