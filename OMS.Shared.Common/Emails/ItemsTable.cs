/*
 * Wraps a header row and its item rows into a complete HTML document holding one bordered table,
 * rendered unformatted. Any IElement can serve as the header or as a row, such as the shipping or
 * pick-order header and row classes. The caller must therefore pair a header with rows of the same
 * column layout. The rows are read only when AsString runs.
 */
using OMS.Shared.Common.Markup;
using Attribute = OMS.Shared.Common.Markup.Attribute;
using System.Collections.Generic;
using System.Linq;

namespace OMS.Shared.Common.Emails
{
    /// <summary>
    /// Builds a bordered HTML table with the header row first, followed by the item rows in list
    /// order.
    /// </summary>
    public class ItemsTable
    {
        private readonly IElement _headerRow;
        /// <summary>
        /// Held by reference, not copied. A null list makes the Concat call in AsString throw
        /// ArgumentNullException.
        /// </summary>
        private readonly IList<IElement> _itemRows;

        public ItemsTable
        (
            IElement headerRow,
            IList<IElement> itemRows
        )
        {
            _headerRow = headerRow;
            // The list is kept by reference, so rows added before AsString is called still appear.
            _itemRows = itemRows;
        }

        /// <summary>
        /// The header is put in a one-item list so that Concat can prepend it to the rows. With an
        /// empty item list, the table holds only the header row. For example, a header and two rows
        /// give a table of three rows in that order.
        /// </summary>
        public string AsString() =>
            new DocTypeHtml
            (
                new Html
                (
                    "en",
                    new Head
                    (
                        new Meta(new Attribute("charset", "UTF-8")),
                        new Meta
                        (
                            new Attribute("name", "viewport"),
                            new Attribute("content", "width=device-width, initial-scale=1.0")
                        )
                    ),
                    new Body
                    (
                        new Table
                        (
                            new TableBody
                            (
                                new List<IElement>
                                {
                                    _headerRow
                                }
                                .Concat(_itemRows)
                            ),
                                new Attribute("border", "1"),
                                new Attribute("cellspacing", "0"),
                                new Attribute("cellpadding", "5")
                            )
                        )
                    )
                ).AsString(false);
    }
}
