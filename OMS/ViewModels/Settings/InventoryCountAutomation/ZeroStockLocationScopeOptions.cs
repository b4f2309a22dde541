/*
 * Chooses which zero-stock location scopes to offer for a given zero-stock handling choice. Two
 * fixed lists are built once for each instance: two count scopes and three search scopes. For
 * returns one of these lists depending on the handling value.
 */
using OMS.Shared.Common.Enums.InventoryCount;
using System.Collections.Generic;

namespace OMS.ViewModels.Settings.InventoryCountAutomation
{
    public class ZeroStockLocationScopeOptions
    {
        private readonly IList<InventoryCountZeroStockLocationScope> _countScopes = new List<InventoryCountZeroStockLocationScope>
        {
            InventoryCountZeroStockLocationScope.AllowSettingsAndConfiguration,
            InventoryCountZeroStockLocationScope.AllowUserOverride,
        };

        private readonly IList<InventoryCountZeroStockLocationScope> _searchScopes = new List<InventoryCountZeroStockLocationScope>
        {
            InventoryCountZeroStockLocationScope.ActiveZeroStockLocationsOnly,
            InventoryCountZeroStockLocationScope.LocationCountAreaQuantityOnly,
            InventoryCountZeroStockLocationScope.LocationAreaDefinedInAisleRackAddressingOnly,
        };

        /// <summary>
        /// Returns the stored list instance itself rather than a copy, so every call with the same
        /// branch on one instance gets the same list object. For example, two calls with FindThem
        /// both return _searchScopes.
        /// </summary>
        public IList<InventoryCountZeroStockLocationScope> For(
            InventoryCountZeroStockHandling handling)
        {
            // Only FindThem gets the search scopes; every other handling value, including ones added
            // later, falls back to the count scopes.
            return handling == InventoryCountZeroStockHandling.FindThem ? _searchScopes : _countScopes;
        }
    }
}
