/*
 * One user's read status for a message: id, name, a read flag and an optional read time.
 */
using System;

namespace OMS.Models.Shared.Workspace.Conversations
{
    public class ConversationMessageReceiptDto
    {
        public long UserId { get; set; }
        public string UserName { get; set; }
        public bool HasRead { get; set; }
        public DateTime? ReadAt { get; set; }
    }
}
