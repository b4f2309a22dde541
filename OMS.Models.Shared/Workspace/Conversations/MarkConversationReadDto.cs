/*
 * Names a conversation and the message sequence up to which it counts as read.
 */
namespace OMS.Models.Shared.Workspace.Conversations
{
    public class MarkConversationReadDto
    {
        public string ConversationId { get; set; }
        public long ThroughSequence { get; set; }
    }
}
