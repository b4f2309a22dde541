/*
 * Describes a business entity that a conversation may attach to, with its display name, optional
 * workspace and write and topic-creation flags.
 */
using System;
using OMS.Shared.Common.Enums;

namespace OMS.Models.Shared.Workspace.Conversations
{
    public class ConversationEligibleEntityDto
    {
        public BusinessObjectType EntityType { get; set; }
        public long? EntityId { get; set; }
        public Guid? EntityUid { get; set; }
        public string DisplayName { get; set; }
        public long? WorkspaceId { get; set; }
        public bool CanWrite { get; set; }
        public bool CanCreateTopic { get; set; }
    }
}
