namespace OMS.Utils.Helpers.Messenger;

/// <summary>
/// Tells the edit screens opened for children of a record (e.g. the measures of a unit set) that the
/// record was saved by its editor, so they close.
/// </summary>
public class DeleteEditViewModelsLinkedToChildren : IEventMessage
{
    public DeleteEditViewModelsLinkedToChildren(object sender, long parentId)
    {
        Sender = sender;
        ParentId = parentId;
    }

    public object Sender { get; }

    public long ParentId { get; }

    public EventMessageTypes MessageType => EventMessageTypes.DeleteEditViewModelsLinkedToChildren;
}
