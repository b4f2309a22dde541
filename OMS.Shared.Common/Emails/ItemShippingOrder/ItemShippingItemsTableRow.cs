/*
 * Turns one shipped item into a white table row of four cells, whose order matches
 * ItemShippingItemsTableHeader. All values arrive as ready-made strings, including the quantity,
 * so any number formatting happens in the caller. The row is built once in the constructor, and
 * AsString forwards to it.
 */
using OMS.Shared.Common.Markup;
using Attribute = OMS.Shared.Common.Markup.Attribute;
using System.Collections.Generic;

namespace OMS.Shared.Common.Emails.ItemShippingOrder
{
    /// <summary>
    /// One shipped item row: name, description, shipped quantity and tracking number, matching the
    /// header order.
    /// </summary>
    public class ItemShippingItemsTableRow : IElement
    {
        private readonly IElement _origin;

        /// <summary>
        /// Each argument becomes the text of one Span in one cell, and the parameter order is the
        /// column order.
        /// </summary>
        public ItemShippingItemsTableRow
        (
            string name,
            string description,
            string qty,
            string trackingNumber
        )
        {
            List<IElement> columns =
                new List<IElement>();

            // Each cell has a fixed pixel width: 150 + 280 + 100 + 130 gives a row about 660px
            // wide, before padding.
            columns.Add
                (
                    new Td
                    (
                        new Span(name),
                        new Attribute("width", "150")
                    )
                );

            columns.Add
                (
                    new Td
                    (
                        new Span(description),
                        new Attribute("width", "280")
                    )
                );

            // Only the quantity cell is centred; the other cells use default alignment.
            columns.Add
                (
                    new Td
                    (
                        new Span(qty),
                        new Attribute("width", "100"),
                        new Attribute("style", "text-align: center;")
                    )
                );

            columns.Add
                (
                    new Td
                    (
                        new Span(trackingNumber),
                        new Attribute("width", "130")
                    )
                );

            // White background contrasts with the grey header.
            _origin = 
                new Tr
                (
                    columns,
                    new Attribute("style", "background-color: rgb(255, 255, 255)")
                );
        }

        /// <summary>
        /// Delegates to the row built in the constructor and passes the format flag through.
        /// </summary>
        public string AsString(bool format = false) => _origin.AsString(format);
    }
}
