/*
 * Ship order split modes with explicit values; Name and Description carry the display text.
 */
using OMS.Shared.Common.Attributes;
using System.ComponentModel;

namespace OMS.ViewModels.ShipOrders.DetailedPanels.Enums
{
    /// <summary>
    /// Defines the split mode for the ship orders.
    /// </summary>
    public enum ShipOrderSplitMode
    {
        /// <summary>
        /// None is the zero default and shows empty text.
        /// </summary>
        [Name("")]
        [Description("")]
        None = 0,

        [Name("Split By Avail Items")]
        [Description("Split By Avail Items")]
        SplitByAvailItems = 1,

        [Name("Split By Qty")]
        [Description("Split By Qty")]
        SplitByItemQty = 2,

        [Name("Split By SLT")]
        [Description("Split By SLT")]
        SplitBySlt = 3,

        /// <summary>
        /// The weight mode's Description differs from its Name only in letter case.
        /// </summary>
        [Name("Split By Weight")]
        [Description("Split by Weight")]
        SplitByWeight = 4
    }
}
