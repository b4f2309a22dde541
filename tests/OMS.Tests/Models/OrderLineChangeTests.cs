/*
 * Tests OrderLineComparer.Compare and OrderLineChangeTextRenderer.Render. Compare takes an
 * original and a current list of line snapshots and returns change records, and Render turns those
 * records into text. Each test builds both lists with the Line helper, then asserts on the change
 * types, quantities and item numbers that come back. The tests pin how the comparer pairs lines,
 * both by line id and by SubstitutedFromLineId.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using OMS.Shared.Common.Comparer.OrderLines;
using Xunit;

namespace OMS.Tests.Models;

/// <summary>
/// The order-line change comparer behind the "items changes" text: what counts as a quantity
/// change, an added or removed line, and a substitution.
/// </summary>
public class OrderLineChangeTests
{
    /// <summary>
    /// Builds a snapshot. A null id marks a line that has not been saved, and such a line gets a
    /// fresh ClientLineId instead. The item number defaults to IT- plus the item id, which is the
    /// text the substitution and render tests assert on.
    /// </summary>
    private static OrderLineSnapshotDto Line(long? id, long itemId, decimal qty, int index, long? substitutedFrom = null, string number = null) => new()
    {
        LineId = id,
        ClientLineId = id.HasValue ? null : Guid.NewGuid(),
        ItemId = itemId,
        ItemNumber = number ?? $"IT-{itemId}",
        Description = $"Item {itemId}",
        Qty = qty,
        Index = index,
        SubstitutedFromLineId = substitutedFrom
    };

    [Fact]
    public void Compare_ReportsQuantityChangeAddedAndRemovedLines_SortedByIndex()
    {
        var original = new List<OrderLineSnapshotDto> { Line(1, 100, 5, 0), Line(2, 200, 3, 1) };
        var current = new List<OrderLineSnapshotDto> { Line(1, 100, 8, 0), Line(null, 300, 2, 2) };

        var changes = new OrderLineComparer().Compare(original, current);

        // The expected order is quantity change, removal, addition, which follows indexes 0, 1 and
        // 2. The removed line is sorted by the index it had in the original list.
        Assert.Equal(new[] { OrderLineChangeType.QuantityChanged, OrderLineChangeType.Removed, OrderLineChangeType.Added },
            changes.Select(c => c.ChangeType));
        Assert.Equal(5m, changes[0].PreviousQty);
        Assert.Equal(8m, changes[0].Qty);
    }

    [Fact]
    public void Compare_QuantityMovedToSubstituteIsNotAQuantityChange()
    {
        // 10 ordered, 7 kept on the original line, 3 moved to a substitute item.
        var original = new List<OrderLineSnapshotDto> { Line(1, 100, 10, 0) };
        var current = new List<OrderLineSnapshotDto> { Line(1, 100, 7, 0), Line(5, 900, 3, 1, substitutedFrom: 1) };

        var changes = new OrderLineComparer().Compare(original, current);

        var change = Assert.Single(changes);
        Assert.Equal(OrderLineChangeType.Substituted, change.ChangeType);
        Assert.Equal("IT-100", change.PreviousItemNumber);
        Assert.Equal("IT-900", change.ItemNumber);
    }

    [Fact]
    public void Compare_NewSubstituteLineKeepsTheReplacedLinesQuantityAsPrevious()
    {
        // The line of 10 is removed and a new line of 4 names it as its source.
        var changes = new OrderLineComparer().Compare(
            new List<OrderLineSnapshotDto> { Line(1, 100, 10, 0) },
            new List<OrderLineSnapshotDto> { Line(5, 900, 4, 0, substitutedFrom: 1) });

        var change = Assert.Single(changes);
        Assert.Equal(OrderLineChangeType.Substituted, change.ChangeType);
        // PreviousQty must come from the source line's 10, not from the new line's own 4. The
        // message prints the value actually returned.
        Assert.True(change.PreviousQty == 10m, $"previous quantity of the substitution is {change.PreviousQty}, not the replaced line's 10");
        Assert.Equal(4m, change.Qty);
    }

    [Fact]
    public void Compare_ItemChangedOnSameLineIsASubstitution()
    {
        // The same line id with a different item id counts as one substitution, not as a removal
        // plus an addition.
        var changes = new OrderLineComparer().Compare(
            new List<OrderLineSnapshotDto> { Line(1, 100, 4, 0) },
            new List<OrderLineSnapshotDto> { Line(1, 101, 4, 0) });

        Assert.Equal(OrderLineChangeType.Substituted, Assert.Single(changes).ChangeType);
    }

    [Fact]
    public void Render_WritesHeaderAndOneLinePerChange_FromTheResourceTexts()
    {
        var changes = new OrderLineComparer().Compare(
            new List<OrderLineSnapshotDto> { Line(1, 100, 5, 0) },
            new List<OrderLineSnapshotDto> { Line(1, 100, 8, 0) });

        var text = new OrderLineChangeTextRenderer().Render(changes);
        // Empty entries are dropped, so a trailing newline adds no line. The first line is the
        // header and the second is the change.
        var lines = text.Split(Environment.NewLine, StringSplitOptions.RemoveEmptyEntries);

        Assert.Equal(2, lines.Length);
        Assert.StartsWith("IT-100, Item 100: ", lines[1]);
        Assert.Contains("5", lines[1]);
        Assert.Contains("8", lines[1]);
        // An empty change list renders as an empty string, with no header.
        Assert.Equal(string.Empty, new OrderLineChangeTextRenderer().Render(new List<OrderLineChangeDto>()));
    }
}
