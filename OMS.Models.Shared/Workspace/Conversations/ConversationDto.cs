/*
 * Describes one conversation: its kind, optional workspace and linked business entity, titles,
 * member lists, last-message summary, and the caller's own state and permission flags. The
 * constructor starts both lists empty, so a fresh instance can be enumerated without a null check,
 * but the setters still accept null.
 */
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Conversations;
using System;
using System.Collections.Generic;

namespace OMS.Models.Shared.Workspace.Conversations
{
    public class ConversationDto
    {
        /// <summary>
        /// Creates empty Members and Participants lists, so a new instance holds no null
        /// collections until a setter replaces them.
        /// </summary>
        public ConversationDto()
        {
            Members = new List<ConversationMemberDto>();
            Participants = new List<MgUser>();
        }

        public string Id { get; set; }
        public ConversationKind Kind { get; set; }
        public long? WorkspaceId { get; set; }

        public BusinessObjectType EntityType { get; set; }
        public long? EntityId { get; set; }
        public Guid? EntityUid { get; set; }
        public string EntityDisplayName { get; set; }
        public string EntityStatusName { get; set; }
        public string EntityStatusColor { get; set; }

        public bool IsMain { get; set; }
        public string Title { get; set; }
        public string TopicTitle { get; set; }
        public IList<ConversationMemberDto> Members { get; set; }
        public IList<MgUser> Participants { get; set; }

        /// <summary>
        /// The sequence counters are plain longs, so a new instance holds zero here rather than
        /// null.
        /// </summary>
        public long MessageSequence { get; set; }
        public string LastMessageId { get; set; }
        public long LastMessageSequence { get; set; }
        public string LastMessagePreview { get; set; }
        public long? LastMessageSenderId { get; set; }
        public string LastMessageSenderName { get; set; }
        public long? CreatedByUserId { get; set; }
        public string CreatedByUserName { get; set; }
        public DateTime? LastMessageAt { get; set; }
        public int LastMessageAttachmentCount { get; set; }
        public bool HasAttachments { get; set; }
        public DateTime CreateDate { get; set; }
        public DateTime? ModifyDate { get; set; }

        /// <summary>
        /// Nothing here sets State, so it stays null unless assigned, unlike the two lists built in
        /// the constructor.
        /// </summary>
        public ConversationUserStateDto State { get; set; }
        public bool CanWrite { get; set; }
        public bool CanCreateTopic { get; set; }
        public bool CanManageMembers { get; set; }
        public bool CanLinkConversation { get; set; }
    }
}
