/*
 * Criteria for listing inbox rows. It extends BaseFilter with a text term, a workspace, and lists
 * of kinds, entity types, entity ids and participants, plus boolean narrowing switches and an
 * optional last-message date range.
 */
using System;
using OMS.Models.Shared.Base.Filter;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Conversations;
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace OMS.Models.Shared.Workspace.Conversations
{
    public class ConversationInboxFilter : BaseFilter
    {
        public string SearchTerm { get; set; }
        public long? WorkspaceId { get; set; }
        public IList<ConversationKind> Kinds { get; set; }
        public IList<BusinessObjectType> EntityTypes { get; set; }
        public IList<long> EntityIds { get; set; }
        public IList<long> ParticipantUserIds { get; set; }
        public bool OnlyUnread { get; set; }
        public bool OnlyMentions { get; set; }
        public bool OnlyAwaitingReply { get; set; }
        public bool OnlyFollowing { get; set; }
        public bool OnlyWithAttachments { get; set; }
        public bool IncludeArchived { get; set; }
        public bool OnlyArchived { get; set; }
        public DateTime? LastMessageFrom { get; set; }
        public DateTime? LastMessageTo { get; set; }
        /// <summary>
        /// System.Text.Json's JsonIgnore drops UserId both when writing and when reading JSON, so a
        /// value posted in the body is not bound here and must be set in code; the same holds when
        /// this filter travels inside a shortcut.
        /// </summary>
        [JsonIgnore]
        public long? UserId { get; set; }
    }
}
