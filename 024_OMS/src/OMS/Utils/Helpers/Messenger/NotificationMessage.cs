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

    public NotificationMessages Kind { get; }

    public string Text { get; }
}
