using System.Diagnostics.CodeAnalysis;

namespace OMS.View.Core.Controls.Notification
{
    /// <summary>
    /// Info is member zero, so default(NotificationType) is Info.
    /// </summary>
    public enum NotificationType
    {
        Info,
        Success,

        Warning,
        Error
    }
}
