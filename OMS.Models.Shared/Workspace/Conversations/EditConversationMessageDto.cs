/*
 * Replacement content for one message: plain and HTML text plus mentioned-user and attachment-file
 * id lists, neither defaulted.
 */
using System.Collections.Generic;

namespace OMS.Models.Shared.Workspace.Conversations
{
    public class EditConversationMessageDto
    {
        public string MessageId { get; set; }
        public string Text { get; set; }
        public string BodyHtml { get; set; }
        public IList<long> MentionedUserIds { get; set; }
        public IList<long> AttachmentFileIds { get; set; }
    }
}
