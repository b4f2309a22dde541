/*
 * Two contracts for objects that can carry an attention-needed reason, with its creation date and
 * user name.
 */
using System;

namespace OMS.Models.Shared.Dictionaries.AttentionNeededReason
{
    public interface IAttentionTarget
    {
        long? Id { get; }

        AttentionNeededReasonDto AttentionNeededReason { get; set; }

        DateTime? AttentionNeededCreatedDate { get; set; }

        string AttentionNeededUserName { get; set; }
    }

    /// <summary>
    /// The header variant has no Id, and instead adds a read-only reason id and description next to
    /// the reason object.
    /// </summary>
    public interface IHeaderAttentionTarget
    {
        long? AttentionNeededReasonId { get; }

        string AttentionNeededReasonDescription { get; }

        AttentionNeededReasonDto AttentionNeededReason { get; set; }

        DateTime? AttentionNeededCreatedDate { get; set; }

        string AttentionNeededUserName { get; set; }
    }
}
