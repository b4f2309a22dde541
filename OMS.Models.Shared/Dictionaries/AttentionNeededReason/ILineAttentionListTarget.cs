/*
 * Contract for a record whose lines can need attention, holding a flag plus per-line attention
 * details.
 */
using OMS.Models.Shared.DocumentTag;
using System.Collections.Generic;

namespace OMS.Models.Shared.Dictionaries.AttentionNeededReason
{
    public interface ILineAttentionListTarget
    {
        long? Id { get; }

        bool HasLineAttentionNeeded { get; set; }

        IList<DocumentItemAttentionLineModel> LineAttentionDetails { get; set; }
    }
}
