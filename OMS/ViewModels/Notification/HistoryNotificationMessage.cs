namespace OMS.ViewModels.Notification;

/// <summary>
/// The title and text of a notification: the text is the pattern filled with the arguments.
/// </summary>
public class HistoryNotificationMessage
{
    public HistoryNotificationMessage(string title, string pattern, params object[] args)
    {
        Title = title;
        Text = string.Format(pattern, args);
    }

    public string Title { get; }

    public string Text { get; }
}
