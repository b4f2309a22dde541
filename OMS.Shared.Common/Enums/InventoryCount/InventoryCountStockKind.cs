using OMS.Shared.Common.Attributes;
using System.ComponentModel;

namespace OMS.Shared.Common.Enums.InventoryCount
{
    /// <summary>
    /// Which stock branch an item-location is due for: in stock, zero stock or
    /// negative stock.
    /// </summary>
    public enum InventoryCountStockKind
    {
        /// <summary>
        /// None means the item-location has not been sorted into a stock branch yet.
        /// </summary>
        [Name("None")]
        [Description("Not classified")]
        None = 0,

        [Name("In Stock")]
        [Description("Stock on hand at this location")]
        Positive = 1,

        /// <summary>
        /// Zero stock needs a location to count at, since no stock record points to a shelf.
        /// </summary>
        [Name("Zero Stock")]
        [Description("No stock on hand - counted at the configured default location to confirm it is empty")]
        Zero = 2,

        [Name("Negative Stock")]
        [Description("Stock on hand is below zero, which is always an error worth counting")]
        Negative = 3,

        [Name("Not Located")]
        [Description("Not Located")]
        NotLocated = 4
    }
}
