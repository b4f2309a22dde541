/*
 * Wraps the id string of the chat to delete.
 */
namespace OMS.Models.Shared.Workspace.Messaging
{
    public class DeleteChatDto
    {
        public string ChatId { get; set; }
    }
}
