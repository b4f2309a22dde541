/*
 * Updates a group conversation's title and member user ids; each may be null.
 */
using System;
using System.Collections.Generic;

namespace OMS.Models.Shared.Workspace.Conversations
{
    public class UpdateGroupConversationDto
    {
        public String? ConversationId {get;set;}
        public String? Title {get;set;}
        public IList<Int64>? MemberUserIds {get;set;}
    }
}
