namespace OMS.Utils.Helpers.Messenger;

/// <summary>
/// Asks the main grid of a list to select the row with the given id (e.g. the record an editor has
/// just saved).
/// </summary>
public class MessageSetMainGridSelectedRow<T> : IEventMessage
{
    public T Id { get; set; }

    public EventMessageTypes MessageType => EventMessageTypes.SetMainGridSelectedRow;
}
