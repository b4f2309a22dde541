using OMS.Enums.Messages;

namespace OMS.Utils.Helpers.Messenger;

/// <summary>
/// A notification a screen publishes (Messenger.Publish): its kind and its text.
/// </summary>
public class NotificationMessage
{
    public NotificationMessage(NotificationMessages kind, string text)
    {
        Kind = kind;
        Text = text;
    }

    /// <summary>
    /// A notification described by its level, type, message and description (set by the caller).
    /// </summary>
    public NotificationMessage()
    {
    }

    public NotificationMessages Kind { get; }

    public string Text { get; }

    /// <summary>
    /// How serious the notification is, and the level its heading is shown with.
    /// </summary>
    public Notifications.NotificationLevel Level { get; set; }

    public Notifications.NotificationLevel Level1 { get; set; }

    public Notifications.NotificationType Type { get; set; }

    /// <summary>
    /// The heading and the longer text of the notification.
    /// </summary>
    public string Message { get; set; }

    public string Description { get; set; }
}
