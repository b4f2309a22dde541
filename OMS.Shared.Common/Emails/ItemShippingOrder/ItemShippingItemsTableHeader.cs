/*
 * Builds the grey header row of the four-column shipped-items table once, in the constructor, and
 * keeps it as an inner Tr element. AsString only forwards to that element. The instance can be
 * handed to ItemsTable as its header row, ahead of ItemShippingItemsTableRow instances that fill
 * the same four columns.
 */
using OMS.Shared.Common.Markup;
using Attribute = OMS.Shared.Common.Markup.Attribute;
using System.Collections.Generic;

namespace OMS.Shared.Common.Emails.ItemShippingOrder
{
    /// <summary>
    /// Header row for the item shipping table; its four columns must match the cell order in
    /// ItemShippingItemsTableRow.
    /// </summary>
    public class ItemShippingItemsTableHeader : IElement
    {
        private readonly IElement _origin;

        /// <summary>
        /// Columns are added in display order. Moving one here without moving the matching cell in
        /// the row class shifts every later column under the wrong heading.
        /// </summary>
        public ItemShippingItemsTableHeader()
        {
            List<IElement> columns =
                new List<IElement>();

            columns.Add
                (
                    new Th
                    (
                        new Span("Name"),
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

            columns.Add
                (
                    new Th
                    (
                        new Span("Shipped Qty"),
                        new Attribute("style", "text-align: center;")
                    )
                );

            columns.Add
                (
                    new Th
                    (
                        new Span("Tracking #"),
                        new Attribute("style", "text-align: left;")
                    )
                );

            // Grey background distinguishes the header from the white data rows.
            _origin = new Tr(columns, new Attribute("style", "background-color: rgb(246, 246, 246)"));
        }

        /// <summary>
        /// Forwards the format flag unchanged to the stored row. With the default of false, the
        /// markup is unformatted.
        /// </summary>
        public string AsString(bool format = false) => _origin.AsString(format);
    }
}
