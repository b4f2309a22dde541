/*
 * Title, optional workspace and member ids for a group conversation; the list has no default.
 */
using System.Collections.Generic;

namespace OMS.Models.Shared.Workspace.Conversations
{
    public class CreateGroupConversationDto
    {
        public string Title { get; set; }
        public long? WorkspaceId { get; set; }
        public IList<long> MemberUserIds { get; set; }
    }
}
