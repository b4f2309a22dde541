/*
 * Turns one pick-order stock item into a white table row of ten cells, laid out like
 * PickOrderStockItemsTableHeader. Nine values arrive as preformatted strings and one as an A link
 * element. A missing link is swapped for an empty span so the column count stays fixed. Every cell
 * gets a fixed pixel width and inline alignment. The finished Tr is stored, and AsString renders
 * it on demand.
 */
using OMS.Shared.Common.Markup;
using Attribute = OMS.Shared.Common.Markup.Attribute;
using System.Collections.Generic;

namespace OMS.Shared.Common.Emails.PickOrder
{
    /// <summary>
    /// One pick-order item row; cells follow the header column order, with fixed pixel widths per
    /// column.
    /// </summary>
    public class PickOrderStockItemsTableRow : IElement
    {
        private readonly IElement _origin;

        /// <summary>
        /// Parameter order follows the column order. Strings are placed as given, so quantities and
        /// the unit of measure must already be formatted by the caller.
        /// </summary>
        public PickOrderStockItemsTableRow
        (
            string sku,
            string name,
            string description,
            string location,
            string requestedQty,
            string uom,
            string qtyNotPicked,
            string action,
            string reason,
            A orderLink
        )
        {
            // Empty span used as a placeholder so the link cell is always emitted and the column
            // count stays at ten when no link is given.
            IElement orderA =
                new Span("");

            // A null link keeps the empty placeholder instead of rendering a null element.
            if (orderLink != null)
            {
                // For example, a caller with no order to link passes null, and the tenth cell
                // renders an empty span. When a link is given, the A element itself fills the
                // cell.
                orderA = orderLink;
            }

            // Cells are appended in column order, and their position alone ties each one to its
            // header.
            List<IElement> columns =
                new List<IElement>();

            // The widths total 100 + 200 + 220 + 100 + 80 + 50 + 80 + 120 + 150 + 150 = 1250px.
            // That is wider than the 1200px cap used by the logo and signature tables.
            columns.Add
                (
                    new Td
                    (
                        new Span(sku),
                        new Attribute("width", "100"),
                        new Attribute("style", "text-align: left;")
                    )
                );

            columns.Add
                (
                    new Td
                    (
                        new Span(name),
                        new Attribute("width", "200"),
                        new Attribute("style", "text-align: left;")
                    )
                );

            columns.Add
                (
                    new Td
                    (
                        new Span(description),
                        new Attribute("width", "220"),
                        new Attribute("style", "text-align: left;")
                    )
                );

            columns.Add
                (
                    new Td
                    (
                        new Span(location),
                        new Attribute("width", "100"),
                        new Attribute("style", "text-align: left;")
                    )
                );

            // The requested quantity, UOM and quantity-not-picked cells are centred, matching
            // their headers.
            columns.Add
                (
                    new Td
                    (
                        new Span(requestedQty),
                        new Attribute("width", "80"),
                        new Attribute("style", "text-align: center;")
                    )
                );

            columns.Add
                (
                    new Td
                    (
                        new Span(uom),
                        new Attribute("width", "50"),
                        new Attribute("style", "text-align: center;")
                    )
                );

            columns.Add
                (
                    new Td
                    (
                        new Span(qtyNotPicked),
                        new Attribute("width", "80"),
                        new Attribute("style", "text-align: center;")
                    )
                );

            // The action cell is left-aligned here although its header is centred.
            columns.Add
                (
                    new Td
                    (
                        new Span(action),
                        new Attribute("width", "120"),
                        new Attribute("style", "text-align: left;")
                    )
                );

            columns.Add
                (
                    new Td
                    (
                        new Span(reason),
                        new Attribute("width", "150"),
                        new Attribute("style", "text-align: left;")
                    )
                );

            // Holds whichever was chosen above, the link or the empty placeholder, directly and
            // without a wrapping Span.
            columns.Add
                (
                    new Td
                    (
                        orderA,
                        new Attribute("width", "150"),
                        new Attribute("style", "text-align: left;")
                    )
                );

            // White background contrasts with the grey header row.
            _origin = 
                new Tr
                (
                    columns,
                    new Attribute("style", "background-color: rgb(255, 255, 255)")
                );
        }

        /// <summary>
        /// Delegates to the stored row and passes the format flag through.
        /// </summary>
        public string AsString(bool format = false) => _origin.AsString(format);
    }
}
