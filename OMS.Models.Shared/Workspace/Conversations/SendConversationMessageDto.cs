/*
 * Message to send to a conversation: plain text and HTML body, mentioned users, the message
 * replied to and attached file ids.
 */
using System;
using System.Collections.Generic;

namespace OMS.Models.Shared.Workspace.Conversations
{
    public class SendConversationMessageDto
    {
        public String? ConversationId {get;set;}
        public String? Text {get;set;}
        public String BodyHtml {get;set;}
        public IList<Int64>? MentionedUserIds {get;set;}
        public String? ReplyToMessageId {get;set;}
        public IList<Int64>? AttachmentFileIds {get;set;}
    }
}
