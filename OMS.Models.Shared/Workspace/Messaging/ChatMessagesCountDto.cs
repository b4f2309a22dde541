/*
 * Pairs a chat id string with its integer message count.
 */
namespace OMS.Models.Shared.Workspace.Messaging
{
    public class ChatMessagesCountDto
    {
        public string Id { get; set; }
        public int MessagesCount { get; set; }
    }
}
