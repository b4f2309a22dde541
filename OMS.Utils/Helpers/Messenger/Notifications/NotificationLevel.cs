namespace OMS.Utils.Helpers.Messenger.Notifications;

/// <summary>
/// How serious a published notification is.
/// </summary>
public enum NotificationLevel
{
    Info = 0,
    Warning = 1,
    Error = 2,
}

/// <summary>
/// How a published notification is shown: in the notification list, or as a short toast.
/// </summary>
public enum NotificationType
{
    Notification = 0,
    Toast = 1,
}
