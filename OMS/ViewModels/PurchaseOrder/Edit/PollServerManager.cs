using System.Collections.Concurrent;
using OMS.Models.Shared.PurchaseOrder.Motion;

namespace OMS.ViewModels.PurchaseOrder.Edit;

/// <summary>
/// Keeps the server work a save started (its motion id, under a topic such as quantities moved to
/// purchase orders) and, once the server reports it processed, what it moved.
/// </summary>
public static class PollServerManager
{
    private static readonly ConcurrentDictionary<string, string> Pending = new();
    private static readonly ConcurrentBag<OrderMovedTotalDto> Moved = new();

    /// <summary>
    /// Registers the motion id of a save under its topic.
    /// </summary>
    public static void AddMessage(string motionId, string topic)
    {
        Pending[motionId] = topic;
    }

    public static bool IsPending(string motionId) => Pending.ContainsKey(motionId);

    /// <summary>
    /// The server has processed the motion: it stops being pending and what it moved under its
    /// topic is kept.
    /// </summary>
    public static void Complete(string motionId, IEnumerable<OrderMovedTotalDto> moved)
    {
        if (!Pending.TryRemove(motionId, out var topic))
        {
            return;
        }

        foreach (var item in moved ?? Enumerable.Empty<OrderMovedTotalDto>())
        {
            item.Topic ??= topic;
            Moved.Add(item);
        }
    }

    /// <summary>
    /// What was moved under the topic for the given orders since the given time.
    /// </summary>
    public static IList<OrderMovedTotalDto> GetMoved(string topic, IEnumerable<long> orderIds, DateTime since)
    {
        var ids = orderIds.ToHashSet();

        return Moved.Where(x => x.Topic == topic && ids.Contains(x.OrderId) && x.MovedAt >= since).ToList();
    }
}
