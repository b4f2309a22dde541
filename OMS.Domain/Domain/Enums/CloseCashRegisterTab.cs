/*
 * Tabs for closing a cash register, each with a Description caption.
 */
using System.ComponentModel;

namespace OMS.Domain.Enums;

public enum CloseCashRegisterTab
{
    [Description("This Register")] Register,
    [Description("Logs")] Logs,
}
