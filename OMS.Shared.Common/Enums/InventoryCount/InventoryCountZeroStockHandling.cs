using OMS.Shared.Common.Attributes;
using System.ComponentModel;

namespace OMS.Shared.Common.Enums.InventoryCount
{
    /// <summary>
    /// What the program does with items that have NO stock on hand: leave them
    /// out, add them as items to find, or count them at selected locations.
    /// </summary>
    public enum InventoryCountZeroStockHandling
    {
        /// <summary>
        /// Zero is the default, so zero-stock items are left out unless chosen otherwise.
        /// </summary>
        [Name("Do not include them")]
        [Description("Items with no stock are left out of the count entirely.")]
        DoNotInclude = 0,

        [Name("Add them to the count and find them")]
        [Description("Recommended when the warehouse has several places an item could be.")]
        FindThem = 1,

        /// <summary>
        /// The locations are set through InventoryCountZeroStockLocationScope.
        /// </summary>
        [Name("Count them at selected locations")]
        [Description("Count each item at the locations you name, to confirm they are empty.")]
        CountAtSelectedLocations = 2,

        [Name("Decide at count time")]
        [Description("Decide at count time")]
        DecideAtCount = 3,

        [Description("Not Configured")]
        NotConfigured = 16,
    }
}
