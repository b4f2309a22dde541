/*
 * Extended price bases with Description text for display, numbered 0 to 8 in sequence and fixed
 * explicitly.
 */
using System.ComponentModel;

namespace OMS.Shared.Common.Enums.Item
{
    public enum PriceBaseEx
    {
        [Description("Fixed")]
        Fixed = 0,

        [Description("Average Cost")]
        AverageCost = 1,

        [Description("Last Cost")]
        LastCost = 2,

        [Description("List Cost")]
        ListCost = 3,

        [Description("Last Cost + Landed")]
        LastCostWithLanded = 4,

        /// <summary>
        /// Values 0 to 3 match PriceBase by name and number, but 5 and 8 mean different bases here,
        /// so casting between the two enums by number does not map like for like.
        /// </summary>
        [Description("Last Cost (landed)")]
        LastCostPlusLanded = 5,

        [Description("Current Price")]
        CurrentPrice = 6,

        [Description("Overwrite Price")]
        OverwritePrice = 7,

        [Description("Last")]
        Last = 8,
    }
}
