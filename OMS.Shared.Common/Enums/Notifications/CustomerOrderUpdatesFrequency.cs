/*
 * Customer order update frequencies, with Off as the zero default.
 */
using System.ComponentModel;

namespace OMS.Shared.Common.Enums.Notifications;

public enum CustomerOrderUpdatesFrequency
{
    [Description("Off")]
    Off = 0,
    [Description("Daily")]
    Daily = 1,
    [Description("Instant")]
    Instant = 2,

}
