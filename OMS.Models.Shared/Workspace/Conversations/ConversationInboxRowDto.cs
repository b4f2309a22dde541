/*
 * One inbox row for a conversation. It flattens the kind, titles, workspace, linked entity,
 * latest-message summary, the caller's counts and state flags, participants, attachment info and
 * permissions. RowsCount is carried on the row itself rather than in a separate wrapper.
 */
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Conversations;
using System;
using System.Collections.Generic;

namespace OMS.Models.Shared.Workspace.Conversations
{
    public class ConversationInboxRowDto
    {
        /// <summary>
        /// Only Participants is initialised here; every other reference property starts null.
        /// </summary>
        public ConversationInboxRowDto()
        {
            Participants = new List<MgUser>();
        }

        public string ConversationId { get; set; }
        public ConversationKind Kind { get; set; }
        public string Title { get; set; }
        public string TopicTitle { get; set; }
        public bool IsMain { get; set; }

        public long? WorkspaceId { get; set; }
        public string WorkspaceName { get; set; }

        public BusinessObjectType EntityType { get; set; }
        public long? EntityId { get; set; }
        public Guid? EntityUid { get; set; }
        public string EntityDisplayName { get; set; }

        public string LatestMessageId { get; set; }
        public long LatestMessageSequence { get; set; }
        public string LatestMessagePreview { get; set; }
        public long? LatestSenderId { get; set; }
        public string LatestSenderName { get; set; }
        public DateTime? LatestMessageDate { get; set; }

        /// <summary>
        /// The counts are longs that default to zero, so a row left unset reports no unread
        /// messages and no mentions.
        /// </summary>
        public long UnreadCount { get; set; }
        public long MentionCount { get; set; }
        public bool IsAwaitingReply { get; set; }
        public bool IsFollowing { get; set; }
        public bool IsMuted { get; set; }
        public bool IsArchived { get; set; }
        public IList<MgUser> Participants { get; set; }
        public bool HasAttachments { get; set; }
        public int LatestMessageAttachmentCount { get; set; }

        public bool CanWrite { get; set; }
        public bool CanCreateTopic { get; set; }
        public long RowsCount { get; set; }
    }
}
