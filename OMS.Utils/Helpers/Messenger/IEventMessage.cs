namespace OMS.Utils.Helpers.Messenger;

/// <summary>
/// A message that names the event type it is sent under.
/// </summary>
public interface IEventMessage
{
    EventMessageTypes MessageType { get; }
}
