/*
 * Links a conversation to an entity with an optional title and a history-access confirmation flag.
 */
namespace OMS.Models.Shared.Workspace.Conversations
{
    public class LinkConversationDto
    {
        public string ConversationId { get; set; }
        public ConversationEntityRefDto Entity { get; set; }
        public string Title { get; set; }
        public bool ConfirmHistoryAccessChange { get; set; }
    }
}
