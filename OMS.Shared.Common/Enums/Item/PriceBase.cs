/*
 * Cost or price bases that an item price can follow, each with Description text for display;
 * values are fixed, so ItemCost stays 5 and BookCost stays 8.
 */
using System.ComponentModel;

namespace OMS.Shared.Common.Enums.Item
{
    public enum PriceBase
    {
        [Description("Fixed")]
        Fixed = 0,

        [Description("Average Cost")]
        AverageCost = 1,

        [Description("Last Cost")]
        LastCost = 2,

        [Description("List Cost")]
        ListCost = 3,

        [Description("Item Cost")]
        ItemCost = 5,
        [Description("Book Cost")]
        BookCost = 8,
    }
}
