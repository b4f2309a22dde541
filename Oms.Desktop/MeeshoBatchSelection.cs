/*
 * Picks exactly one ready row for each accepted ID, compared case-sensitively, and throws rather
 * than return a partial batch.
 */
namespace Oms.Desktop;

/// Chooses the exact rows portal Accept can acknowledge.
public static class MeeshoBatchSelection
{
    public static MeeshoPendingRow[] ForAccepted(
        IEnumerable<MeeshoPendingRow> ready,
        IReadOnlyList<string> acceptedIds)
    {
        var ids = acceptedIds.ToHashSet(StringComparer.Ordinal);
        if (ids.Count == 0)
            throw new InvalidOperationException("No accepted Sub-order IDs were supplied. No labels requested.");
        var selected = ready
            .Where(r => ids.Contains(r.LineId))
            .DistinctBy(r => r.LineId, StringComparer.Ordinal)
            .ToArray();
        // Both sides are de-duplicated, so the lengths match only when every accepted ID found a
        // row; IDs A, B, C with only A and B ready gives 2 ≠ 3 and throws.
        if (selected.Length != ids.Count)
            throw new InvalidOperationException(
                "Some accepted Sub-order IDs are not yet in Ready to Ship. No other orders were selected. Use Retry labels only.");
        return selected;
    }
}
