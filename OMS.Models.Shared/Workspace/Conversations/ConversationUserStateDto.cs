/*
 * One user's state in one conversation: last read sequence and time, and the follow, mute and
 * archive flags. It also holds the awaiting-reply flag with the time that flag was set.
 */
using System;

namespace OMS.Models.Shared.Workspace.Conversations
{
    public class ConversationUserStateDto
    {
        public string ConversationId { get; set; }
        public long UserId { get; set; }
        public long LastReadMessageSequence { get; set; }
        public DateTime? LastReadAt { get; set; }
        public bool IsFollowing { get; set; }
        public bool IsMuted { get; set; }
        public bool IsAwaitingReply { get; set; }
        public DateTime? AwaitingReplySetAt { get; set; }
        public bool IsArchived { get; set; }
    }
}
