using System.Diagnostics.CodeAnalysis;

namespace OMS.View.Core.Controls.Notification
{
    /// <summary>
    /// Information is member zero, so default(NotificationType) is Information.
    /// </summary>
    public enum NotificationType
    {
        Information,
        Success,

        Warning,
        Error
    }
}
