/*
 * Reports how an order's lines changed between two snapshots as Added, Removed, QuantityChanged or
 * Substituted entries. GetKey matches lines by the saved LineId as text, or by "c:" plus
 * ClientLineId for unsaved lines, so the two kinds of key never collide. A first pass finds new
 * lines whose SubstitutedFromLineId names an original line. That link marks the new line as
 * Substituted, keeps the replaced line out of Removed, and adds the new lines' quantities to the
 * replaced line when its quantity is judged.
 */
using System.Collections.Generic;
using System.Linq;

namespace OMS.Shared.Common.Comparer.OrderLines
{
    public class OrderLineComparer
    {
        public IList<OrderLineChangeDto> Compare(
            IList<OrderLineSnapshotDto> original,
            IList<OrderLineSnapshotDto> current)
        {
            // A null list counts as empty, so with a null original every current line comes out
            // Added.
            original ??= new List<OrderLineSnapshotDto>();
            current ??= new List<OrderLineSnapshotDto>();

            // Duplicate keys keep only their first line. A line with neither id gets the key "c:",
            // so all such lines merge into one.
            var originalMap = original.GroupBy(GetKey).ToDictionary(g => g.Key, g => g.First());
            var currentMap = current.GroupBy(GetKey).ToDictionary(g => g.Key, g => g.First());

            // substitutionChanges sums, per replaced original key, the Qty of the new lines that
            // substitute it. substitutedLines maps each such new line's key to that original key.
            var substitutionChanges = new Dictionary<string, decimal>();
            var substitutedLines = new Dictionary<string, string>();

            foreach (var currentLine in current)
            {
                var currentKey = GetKey(currentLine);
                if (originalMap.ContainsKey(currentKey))
                    continue;

                if (!currentLine.SubstitutedFromLineId.HasValue)
                    continue;

                string replacedLineId = currentLine.SubstitutedFromLineId.Value.ToString();
                // SubstitutedFromLineId 42 becomes "42", which matches only a saved original line;
                // a substitute whose target is not found is reported as Added.
                if (!originalMap.ContainsKey(replacedLineId))
                    continue;

                substitutedLines[currentKey] = replacedLineId;
                substitutionChanges[replacedLineId] = substitutionChanges.TryGetValue(replacedLineId, out var existing) ? existing + currentLine.Qty : currentLine.Qty;
            }

            var changes = new List<OrderLineChangeDto>();

            foreach (var key in originalMap.Keys.Intersect(currentMap.Keys))
            {
                var previous = originalMap[key];
                var current_line = currentMap[key];

                // A kept line whose ItemId changed is an in-place substitution, and its quantity
                // is not checked. object.Equals treats two null ItemIds as equal.
                if (!object.Equals(previous.ItemId, current_line.ItemId))
                {
                    changes.Add(new OrderLineChangeDto
                    {
                        ChangeType = OrderLineChangeType.Substituted,
                        Index = current_line.Index,
                        LineId = current_line.LineId ?? previous.LineId,
                        ItemNumber = current_line.ItemNumber,
                        Description = current_line.Description,
                        PreviousItemNumber = previous.ItemNumber,
                        PreviousDescription = previous.Description,
                        PreviousQty = previous.Qty,
                        Qty = current_line.Qty
                    });
                    continue;
                }

                var adjustment = substitutionChanges.TryGetValue(key, out var added)
                    ? added
                    : 0m;

                var adjustedQty = current_line.Qty + adjustment;

                if (previous.Qty != adjustedQty)
                {
                    changes.Add(new OrderLineChangeDto
                    {
                        ChangeType = OrderLineChangeType.QuantityChanged,
                        Index = current_line.Index,
                        LineId = current_line.LineId ?? previous.LineId,
                        ItemNumber = current_line.ItemNumber,
                        Description = current_line.Description,
                        PreviousQty = previous.Qty,
                        Qty = adjustedQty
                    });
                }
            }

            foreach (var key in currentMap.Keys.Except(originalMap.Keys))
            {
                var line = currentMap[key];

                // The first pass already confirmed that replacedKey is in originalMap, so this
                // lookup cannot miss.
                if (substitutedLines.TryGetValue(key, out var replacedKey))
                {
                    var originalLine = originalMap[replacedKey];
                    changes.Add(new OrderLineChangeDto
                    {
                        ChangeType = OrderLineChangeType.Substituted,
                        Index = line.Index,
                        LineId = line.LineId,
                        ItemNumber = line.ItemNumber,
                        Description = line.Description,
                        PreviousItemNumber = originalLine.ItemNumber,
                        PreviousDescription = originalLine.Description,
                        PreviousQty = originalLine.Qty,
                        Qty = line.Qty
                    });
                    continue;
                }

                changes.Add(new OrderLineChangeDto
                {
                    ChangeType = OrderLineChangeType.Added,
                    Index = line.Index,
                    LineId = line.LineId,
                    ItemNumber = line.ItemNumber,
                    Description = line.Description,
                    Qty = line.Qty
                });
            }

            foreach (var key in originalMap.Keys.Except(currentMap.Keys))
            {
                // An original line that a new line substitutes is covered by that new line's
                // Substituted entry, so it is not reported as Removed.
                if (substitutionChanges.ContainsKey(key))
                    continue;

                var line = originalMap[key];
                changes.Add(new OrderLineChangeDto
                {
                    ChangeType = OrderLineChangeType.Removed,
                    Index = line.Index,
                    LineId = line.LineId,
                    ItemNumber = line.ItemNumber,
                    Description = line.Description,
                    PreviousQty = line.Qty
                });
            }

            // Removed entries keep their Index from the original snapshot, so they interleave with
            // current lines by position.
            return changes
                .OrderBy(x => x.Index)
                .ThenBy(x => x.LineId ?? long.MaxValue)
                .ToList();
        }

        private string GetKey(OrderLineSnapshotDto line)
        {
            if (!line.LineId.HasValue)
                return $"c:{line.ClientLineId}";

            return line.LineId.Value.ToString();
        }
    }

}
