using OMS.Shared.Common.Attributes;
using System.ComponentModel;

namespace OMS.Shared.Common.Enums.InventoryCount
{
    /// <summary>
    /// How each zero-stock item is expressed when it is searched for.
    ///
    /// Kept apart from <see cref="InventoryCountGeneratedRowType"/>, whose
    /// values are stored as integers on the detail rows.
    /// </summary>
    public enum InventoryCountZeroStockTaskShape
    {
        /// <summary>
        /// OneSearchTask is zero. With three selected locations it makes one row per item, while
        /// LinePerLocation makes three.
        /// </summary>
        [Name("One Find Item task covering the selected locations")]
        [Description("One row per item. The counter checks the locations in the task and records where it was found.")]
        OneSearchTask = 0,

        [Name("One count line for each selected location")]
        [Description("One row per item per location, each confirmed empty separately.")]
        LinePerLocation = 1,

    }
}
