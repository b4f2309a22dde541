using OMS.Shared.Common.Attributes;

namespace OMS.Shared.Common.Enums.Conversations;

/// <summary>
/// Discriminator for events broadcast on the <c>conversations</c> SignalR hub. The
/// front-end picks an EventType from this enum to decide what to update in memory.
/// Every event carries the conversation id and a per-tenant monotonic version so the
/// client can ignore out-of-order or duplicate deliveries.
/// </summary>
public enum ConversationHubEventType
{
    /// <summary>
    /// Zero is the default of an unset field, so None marks an event whose type was never set.
    /// </summary>
    None = 0,

    /// <summary>A new message was appended (or backfilled) to a conversation.</summary>
    MessageCreated = 1,

    /// <summary>An event-class message was edited (title change, membership change).</summary>
    MessageEdited = 2,

    /// <summary>An event-class message was soft-deleted.</summary>
    MessageDeleted = 3,

    /// <summary>A user's read cursor advanced. Sent only to that user's other devices.</summary>
    ReadCursorAdvanced = 4,

    /// <summary>State transition: open ↔ archived ↔ deleted ↔ paused.</summary>
    ConversationStateChanged = 5,

    /// <summary>
    /// Denormalised summary changed (drives the chat list). Carries the full summary payload
    /// so the client doesn't need a follow-up GET.
    /// </summary>
    ConversationSummaryChanged = 6,

    /// <summary>A participant was added or removed; refreshes the roster.</summary>
    GroupMembershipChanged = 7,

    /// <summary>
    /// A new conversation was inserted (typically a per-business group created on-demand for
    /// an order). Clients hydrate by ID via the standard create flow and then process any
    /// buffered MessageCreated events for that ID in order.
    /// </summary>
    ConversationCreated = 8,
}
