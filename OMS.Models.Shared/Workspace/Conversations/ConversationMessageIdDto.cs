/*
 * Wraps a single message id string in its own object.
 */
namespace OMS.Models.Shared.Workspace.Conversations
{
    public class ConversationMessageIdDto
    {
        public string MessageId { get; set; }
    }

}
