/*
 * One conversation member: user id, name, join time, an optional removal time and an active flag.
 */
using System;

namespace OMS.Models.Shared.Workspace.Conversations
{
    public class ConversationMemberDto
    {
        public long UserId { get; set; }
        public string Name { get; set; }
        public DateTime JoinedAt { get; set; }
        public DateTime? RemovedAt { get; set; }
        public bool IsActive { get; set; }
    }
}
