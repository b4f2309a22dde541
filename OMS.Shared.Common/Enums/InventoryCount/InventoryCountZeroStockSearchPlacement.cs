using OMS.Shared.Common.Attributes;
using System.ComponentModel;

namespace OMS.Shared.Common.Enums.InventoryCount
{
    /// <summary>
    /// Whether Find Item tasks sit with the ordinary count rows or apart from them.
    /// </summary>
    public enum InventoryCountZeroStockSearchPlacement
    {
        /// <summary>
        /// CombinedSheet is zero, so by default Find Item rows sit on the same sheet as ordinary
        /// rows.
        /// </summary>
        [Name("On the combined count sheet")]
        [Description("Find Item tasks sit alongside the ordinary count rows on one sheet.")]
        CombinedSheet = 0,

        /// <summary>
        /// A separate placement creates a second count order, so one run can produce two orders.
        /// </summary>
        [Name("On a separate search sheet")]
        [Description("Find Item tasks get their own count order, apart from the ordinary rows.")]
        SeparateSearchSheet = 1,

        [Description("After Stocked Rows")]
        AfterStockedRows = 2,
        [Description("Known Locations")]
        KnownLocations = 3,
    }
}
