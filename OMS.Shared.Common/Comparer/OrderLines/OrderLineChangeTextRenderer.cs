/*
 * Turns a list of order line changes into plain text: a heading line from the resource dictionary,
 * then one line per change. FormatChangeLine chooses a resource template for each change type.
 * FormatName builds each item label and puts a placeholder where the description is blank.
 */
using System.Collections.Generic;
using System.Text;
using OMS.Shared.Common.Resources;

namespace OMS.Shared.Common.Comparer.OrderLines
{
    public class OrderLineChangeTextRenderer
    {
        public string Render(IList<OrderLineChangeDto> changes)
        {
            // Null or empty input gives an empty string, not a heading with no lines under it.
            if (changes == null || changes.Count == 0)
            {
                return string.Empty;
            }

            var sb = new StringBuilder();
            sb.AppendLine(Dictionary.ItemsChanges);

            foreach (var change in changes)
            {
                sb.AppendLine(FormatChangeLine(change));
            }

            return sb.ToString();
        }

        private string FormatChangeLine(OrderLineChangeDto change)
        {
            switch (change.ChangeType)
            {
                case OrderLineChangeType.QuantityChanged:
                    var qtyName = FormatName(change.ItemNumber, change.Description);
                    // PreviousQty fills {0} and Qty fills {1}. The item label is prefixed with a
                    // colon.
                    var qtyComparison = string.Format(
                        Dictionary.QtyChangedComparison,
                        change.PreviousQty,
                        change.Qty);

                    return $"{qtyName}: {qtyComparison}";

                case OrderLineChangeType.Added:
                    var addedName = FormatName(change.ItemNumber, change.Description);
                    return string.Format(Dictionary.NewItemAddedComparison, addedName, change.Qty);

                case OrderLineChangeType.Removed:
                    var removedName = FormatName(change.ItemNumber, change.Description);
                    return string.Format(Dictionary.ItemRemovedComparison, removedName, change.PreviousQty);

                case OrderLineChangeType.Substituted:
                    var previousName = FormatName(change.PreviousItemNumber, change.PreviousDescription);
                    var currentName = FormatName(change.ItemNumber, change.Description);

                    // The quantity form is used only when both quantities are present and differ,
                    // and it shows only the new quantity. In every other case only the two labels
                    // appear.
                    if (change.PreviousQty.HasValue && change.Qty.HasValue &&
                        change.PreviousQty.Value != change.Qty.Value)
                    {
                        return string.Format(
                                Dictionary.ItemSubstitutedWithQtyComparison,
                                previousName,
                                currentName,
                                change.Qty);
                    }

                    return string.Format(Dictionary.ItemSubstitutedComparison, previousName, currentName);

                // Any other change type gives an empty string, which Render still appends as a
                // blank line.
                default:
                    return string.Empty;
            }
        }

        private string FormatName(string itemNumber, string description)
        {
            var normalizedDescription = string.IsNullOrWhiteSpace(description)
                ? Dictionary.DescriptionNotAvailable
                : description;

            // Example: number "A100" with a blank description gives "A100, " followed by the
            // not-available text, and a blank number with "Bolt" gives just "Bolt".
            return string.IsNullOrWhiteSpace(itemNumber)
                ? normalizedDescription
                : $"{itemNumber}, {normalizedDescription}";
        }
    }
}
