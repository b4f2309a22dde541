/*
 * Immutable pallet criteria for one warehouse. The constructor sets all three get-only properties
 * and keeps the given list references as they are, with no copy or null check. It does not inherit
 * BaseFilter.
 */
using System.Collections.Generic;

namespace OMS.Models.Shared.Filter {
    public class ShipOrderPalletFilter {
        public IList<long> CustomerIds { get; }
        public IList<long> SkippedPalletIds { get; }
        public long WarehouseId { get; }

        public ShipOrderPalletFilter(IList<long> customerIds, IList<long> skippedPalletIds, long warehouseId)
        {
            CustomerIds = customerIds;
            SkippedPalletIds = skippedPalletIds;
            WarehouseId = warehouseId;
        }
    }
}
