namespace OMS.Utils.Helpers.Messenger;

/// <summary>
/// The messenger channels screens send on.
/// </summary>
public static class MessengerChannel
{
    /// <summary>
    /// Messages for the main window's shortcuts, such as its progress overlay.
    /// </summary>
    public const EventMessageTypes Shortcut = EventMessageTypes.Shortcut;
}

/// <summary>
/// A message on the shortcut channel.
/// </summary>
public class ShortcutMessage
{
    public string Action { get; private set; }

    public bool Value { get; private set; }

    /// <summary>
    /// Shows (true) or hides (false) the progress overlay.
    /// </summary>
    public static ShortcutMessage SetProgressOverlay(bool show) => new ShortcutMessage { Action = nameof(SetProgressOverlay), Value = show };
}
