/*
 * Data for a mention in a conversation: the conversation id, kind and title, an optional linked
 * entity given by type and id, the acting user and preview text. The entity and actor fields are
 * nullable.
 */
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Conversations;

namespace OMS.Models.Shared.Notification;

public class ConversationMentionNotificationDto
{
    public string ConversationId { get; set; }

    public ConversationKind ConversationKind { get; set; }

    public string ConversationTitle { get; set; }

    public BusinessObjectType? EntityType { get; set; }

    public long? EntityId { get; set; }

    public string EntityDisplayName { get; set; }

    public long? ActorUserId { get; set; }

    public string ActorName { get; set; }

    public string Preview { get; set; }
}
