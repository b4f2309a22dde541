/*
 * Sets where a zero-stock item is looked for: its own default location, one shared location, every
 * active location of chosen types, a named list in the listed order, or anywhere in the warehouse
 * that can be counted. ItemDefault is the zero value, so an unset scope reads as the item's usual
 * location.
 */
using OMS.Shared.Common.Attributes;
using System.ComponentModel;

namespace OMS.Shared.Common.Enums.InventoryCount
{
    /// <summary>
    /// Where a zero-stock item may be found when it has NO stock on hand.
    /// </summary>
    public enum InventoryCountZeroStockLocationScope
    {
        [Name("Use each item's usual location")]
        [Description("Each item is counted at the location configured on the item for this warehouse.")]
        ItemDefault = 0,

        [Name("Use one location for all these items")]
        [Description("Every zero-stock item gets one count row at the same single location.")]
        OneLocation = 1,

        /// <summary>
        /// OneLocation gives each item a single row at one place. By contrast, LocationTypes and
        /// SpecificLocations have the employee search several locations, and only SpecificLocations
        /// keeps the order in which they were listed.
        /// </summary>
        [Name("Selected location types")]
        [Description("The employee searches every active location of the types you choose.")]
        LocationTypes = 2,

        [Name("Selected specific locations")]
        [Description("The employee searches the locations you name, in the order you list them.")]
        SpecificLocations = 3,

        [Name("All eligible warehouse locations")]
        [Description("The employee searches anywhere in this warehouse that can be counted.")]
        AllEligibleLocations = 4,

        [Description("Active Zero Stock Locations Only")]
        ActiveZeroStockLocationsOnly = 5,
        [Description("Allow Settings And Configuration")]
        AllowSettingsAndConfiguration = 6,
        [Description("Allow User Override")]
        AllowUserOverride = 7,
        [Description("Location Area Defined In Aisle Rack Addressing Only")]
        LocationAreaDefinedInAisleRackAddressingOnly = 11,
        [Description("Location Count Area Quantity Only")]
        LocationCountAreaQuantityOnly = 12,
    }
}
