using OMS.Shared.Common.Attributes;
using System.ComponentModel;

namespace OMS.Shared.Common.Enums.InventoryCount
{
    /// <summary>
    /// Which of an item's own default locations is asked about first when the
    /// program counts zero stock at default locations.
    ///
    /// Named for the warehouse function rather than the Unleashed setting
    /// behind it, so the choice reads in operational terms.
    /// </summary>
    public enum InventoryCountZeroStockDefaultPriority
    {
        /// <summary>
        /// Zero is the default, so a new rule asks for the Check Stock location first.
        /// </summary>
        [Name("Check Stock, then Pick, then Receive")]
        [Description("Uses the item's Check Stock location when it has one, which is the location configured for confirming stock.")]
        CheckStockThenPickThenReceive = 0,

        /// <summary>
        /// Kept with this value so stored rules that already hold it still resolve locations in the
        /// same order.
        /// </summary>
        [Name("Pick, then Receive")]
        [Description("The order used before Check Stock was offered. Kept so an existing rule counts where it always counted.")]
        PickThenReceive = 1,

        [Description("Default")]
        Default = 2,
        [Description("Prefer Low Stock")]
        PreferLowStock = 3,
    }
}
