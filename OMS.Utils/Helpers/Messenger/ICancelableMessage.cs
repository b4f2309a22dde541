namespace OMS.Utils.Helpers.Messenger;

/// <summary>
/// A message that its receivers may cancel by setting Cancel; Messenger.Send returns it.
/// </summary>
public interface ICancelableMessage
{
    EventMessageTypes MessageType { get; }

    bool Cancel { get; set; }
}
