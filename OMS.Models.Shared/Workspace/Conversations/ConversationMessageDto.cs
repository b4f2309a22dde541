/*
 * One message in a conversation, ordered by its Sequence. It carries sender, plain and HTML text,
 * mentions, an optional reply target, attachments, timestamps, deleted and edit flags, and the ids
 * of readers.
 */
using System;
using System.Collections.Generic;

namespace OMS.Models.Shared.Workspace.Conversations
{
    public class ConversationMessageDto
    {
        /// <summary>
        /// Starts the mention and attachment lists empty, so they are never null on a new instance.
        /// </summary>
        public ConversationMessageDto()
        {
            MentionedUsers = new List<MgUser>();
            Attachments = new List<ConversationAttachmentDto>();
        }

        public string Id { get; set; }
        public string ConversationId { get; set; }
        public long Sequence { get; set; }
        public MgUser Sender { get; set; }
        public string Text { get; set; }
        public string BodyHtml { get; set; }
        public IList<MgUser> MentionedUsers { get; set; }
        public string ReplyToMessageId { get; set; }
        public IList<ConversationAttachmentDto> Attachments { get; set; }
        public DateTime CreateDate { get; set; }
        public DateTime? ModifyDate { get; set; }
        public bool Deleted { get; set; }
        public bool CanEdit { get; set; }

        /// <summary>
        /// Unlike the two lists set in the constructor, ReadByUserIds starts null.
        /// </summary>
        public IList<long> ReadByUserIds { get; set; }
        public long RowsCount { get; set; }
    }

}
