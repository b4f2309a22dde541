using OMS.Shared.Common.Attributes;

namespace OMS.Shared.Common.Enums.Conversations;

/// <summary>
/// Discriminator for conversations within a tenant. Drives recipient auto-derivation
/// and the per-user / per-group / per-entity audience semantics surfaced by the API.
/// </summary>
public enum ConversationKind
{
    /// <summary>
    /// An unset kind reads as None rather than defaulting to Direct.
    /// </summary>
    None = 0,

    /// <summary>Two-party conversation, exactly two recipient user rows. Hard block only.</summary>
    Direct = 1,

    /// <summary>Broadcast to all active members of an OMS user group. Soft per-recipient badge.</summary>
    Group = 2,

    /// <summary>Broadcast to all users with access to a particular record. Soft per-recipient badge.</summary>
    Entity = 3,
}
