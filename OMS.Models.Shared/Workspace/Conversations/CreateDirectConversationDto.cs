/*
 * Names the other user and an optional workspace for a direct conversation.
 */
namespace OMS.Models.Shared.Workspace.Conversations
{
    public class CreateDirectConversationDto
    {
        public long OtherUserId { get; set; }
        public long? WorkspaceId { get; set; }
    }

}
