/*
 * Picks the column that takes focus after an item name is filled. Name holds a column identifier,
 * and Description holds the shown label.
 */
using System.ComponentModel;

namespace OMS.Shared.Common.Enums.SaleOrder
{
    public enum SaleOrderFocusAfterFillingItemName
    {
        [Attributes.Name("QtyColumn")]
        [Description("Qty")]
        Qty = 0,
        [Attributes.Name("DescriptionColumn")]
        [Description("Description")]
        Description = 1
    }
}
