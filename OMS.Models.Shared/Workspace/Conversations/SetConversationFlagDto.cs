/*
 * Sets one on/off flag on a conversation by id.
 */
using System;

namespace OMS.Models.Shared.Workspace.Conversations
{
    public class SetConversationFlagDto
    {
        public String ConversationId {get;set;}
        public Boolean Value {get;set;}
    }
}
