/*
 * Bundles one message with its chat in a single object.
 */
namespace OMS.Models.Shared.Workspace.Messaging
{
    public class OnSendMessageDto
    {
        public MessageDto Message { get; set; }
        public ChatDto Chat { get; set; }
    }
}
