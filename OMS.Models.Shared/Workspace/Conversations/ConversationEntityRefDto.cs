/*
 * Points at one business entity by type, with a nullable numeric id and Guid and an optional
 * workspace.
 */
using OMS.Shared.Common.Enums;
using System;

namespace OMS.Models.Shared.Workspace.Conversations
{
    public class ConversationEntityRefDto
    {
        public long? WorkspaceId { get; set; }
        public BusinessObjectType EntityType { get; set; }
        public long? EntityId { get; set; }
        public Guid? EntityUid { get; set; }
    }
}
