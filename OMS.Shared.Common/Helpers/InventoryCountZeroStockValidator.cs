using OMS.Shared.Common.Enums.InventoryCount;

namespace OMS.Shared.Common.Helpers
{
    /// <summary>
    /// Decides whether a preparation can be saved, once the employee has chosen what
    /// happens when a bin is now empty.
    ///
    /// Kept separate from the service, and free of stored queries, so the rule is
    /// testable without a database.
    /// </summary>
    public class InventoryCountZeroStockValidator
    {
        // <summary>
        // Returns the reason the preparation cannot be saved, or null when it can.
        // </summary>
        public string Validate(InventoryCountZeroStockHandling handling,
                               InventoryCountZeroStockLocationScope scope,
                               int selectedLocationCount,
                               int selectedTypeCount)
        {
            // Choosing at count time needs no scope or selection.
            if (handling == InventoryCountZeroStockHandling.DecideAtCount)
            {
                return null;
            }

            // Searching everywhere, or with no scope chosen, needs nothing further.
            if (handling == InventoryCountZeroStockHandling.FindThem
                && (scope == InventoryCountZeroStockLocationScope.AllEligibleLocations
                    || scope == default(InventoryCountZeroStockLocationScope)))
            {
                return null;
            }

            // One location is a place to count at, not a place to search.
            if (handling == InventoryCountZeroStockHandling.FindThem
                && scope == InventoryCountZeroStockLocationScope.OneLocation)
            {
                return "Choose where the employee should search. One location is a place to count at, not a place to search.";
            }

            // Counting needs one location to carry what is found, and every
            // location is not one.
            if (handling == InventoryCountZeroStockHandling.CountAtSelectedLocations
                && scope == InventoryCountZeroStockLocationScope.AllEligibleLocations)
            {
                return "Choose which location to count these items at.";
            }

            // For the remaining cases, a scope that names particular places needs at least one
            // selected. Counts are checked only as non-zero, so a negative count passes.
            switch (scope)
            {
                case InventoryCountZeroStockLocationScope.OneLocation:
                    return selectedLocationCount != 0 ? null : "Select the location these items are counted at.";

                case InventoryCountZeroStockLocationScope.SpecificLocations:
                    return selectedLocationCount != 0 ? null : "Select at least one location to search.";

                case InventoryCountZeroStockLocationScope.LocationTypes:
                    return selectedTypeCount != 0 ? null : "Select at least one location type.";

                default:
                    return null;
            }
        }
    }
}
