/*
 * Pairs an entity reference with the title for a new topic.
 */
namespace OMS.Models.Shared.Workspace.Conversations
{
    public class CreateEntityTopicDto
    {
        public ConversationEntityRefDto Entity { get; set; }
        public string Title { get; set; }
    }
}
