/*
 * Wraps the id string of one message.
 */
namespace OMS.Models.Shared.Workspace.Messaging
{
    public class ReadMessageDto
    {
        public string MessageId { get; set; }
    }
}
