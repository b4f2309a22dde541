/*
 * Builds the grey header row for the pick-order stock items table once, in the constructor, with
 * ten columns from SKU to Order link. AsString only forwards to the stored Tr. Its cells line up
 * with PickOrderStockItemsTableRow only by position, so the two lists must change together.
 */
using OMS.Shared.Common.Markup;
using Attribute = OMS.Shared.Common.Markup.Attribute;
using System.Collections.Generic;

namespace OMS.Shared.Common.Emails.PickOrder
{
    /// <summary>
    /// Header row for the pick-order stock items table; the ten columns must stay in the same order
    /// as the cells in PickOrderStockItemsTableRow.
    /// </summary>
    public class PickOrderStockItemsTableHeader : IElement
    {
        /// <summary>
        /// Holds the finished header row, which is assigned once in the constructor and never
        /// replaced.
        /// </summary>
        private readonly IElement _origin;

        /// <summary>
        /// Each Th wraps a Span label plus an inline text-align style, and cells are appended in
        /// left-to-right display order.
        /// </summary>
        public PickOrderStockItemsTableHeader()
        {
            List<IElement> columns =
                new List<IElement>();

            columns.Add
                (
                    new Th
                    (
                        new Span("SKU"),
                        new Attribute("style", "text-align: left;")
                    )
                );

            columns.Add
                (
                    new Th
                    (
                        new Span("Item Name"),
                        new Attribute("style", "text-align: left;")
                    )
                );

            columns.Add
                (
                    new Th
                    (
                        new Span("Description"),
                        new Attribute("style", "text-align: left;")
                    )
                );

            // Location is the last left-aligned column before the four centred quantity, UOM and
            // action columns.
            columns.Add
                (
                    new Th
                    (
                        new Span("Location"),
                        new Attribute("style", "text-align: left;")
                    )
                );

            // Quantity, UOM and action columns are centred; text columns stay left-aligned.
            columns.Add
                (
                    new Th
                    (
                        new Span("Requested Qty"),
                        new Attribute("style", "text-align: center;")
                    )
                );

            columns.Add
                (
                    new Th
                    (
                        new Span("UOM"),
                        new Attribute("style", "text-align: center;")
                    )
                );

            columns.Add
                (
                    new Th
                    (
                        new Span("Qty Not Picked"),
                        new Attribute("style", "text-align: center;")
                    )
                );

            columns.Add
                (
                    new Th
                    (
                        new Span("Action"),
                        new Attribute("style", "text-align: center;")
                    )
                );

            // Reason and Order link return to left alignment, matching their cells in the row
            // class.
            columns.Add
                (
                    new Th
                    (
                        new Span("Reason"),
                        new Attribute("style", "text-align: left;")
                    )
                );

            // Order link is the tenth and last column. The row class always emits a matching cell,
            // even when no link is given.
            columns.Add
                (
                    new Th
                    (
                        new Span("Order link"),
                        new Attribute("style", "text-align: left;")
                    )
                );

            // Grey background sets the header apart from the white item rows.
            _origin = new Tr(columns, new Attribute("style", "background-color: rgb(246, 246, 246)"));
        }

        /// <summary>
        /// Forwards the format flag unchanged to the stored row.
        /// </summary>
        public string AsString(bool format = false) => _origin.AsString(format);
    }
}
