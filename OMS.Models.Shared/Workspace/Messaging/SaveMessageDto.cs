/*
 * Message fields to save: its id, the chat id, body text and assigned users.
 */
using System.Collections.Generic;

namespace OMS.Models.Shared.Workspace.Messaging
{
    public class SaveMessageDto
    {
        public string Id { get; set; }
        public string ChatId { get; set; }
        public string Body { get; set; }
        public IList<MgUser> AssignedUsers { get; set; }
    }
}
