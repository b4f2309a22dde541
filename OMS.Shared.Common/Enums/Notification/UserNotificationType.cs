/*
 * Notification severity levels, implicitly 0 to 3, each with a matching Description.
 */
using System.ComponentModel;

namespace OMS.Shared.Common.Enums.Notification
{
    public enum UserNotificationType
    {
        [Description("Information")]
        Information,
        [Description("Success")]
        Success,
        [Description("Warning")]
        Warning,
        [Description("Error")]
        Error
    }
}
