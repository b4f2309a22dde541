/*
 * Plain data pairing a warehouse id with the list of adjustment lines to set up for it.
 */
using System.Collections.Generic;

namespace OMS.Domain.Models.InventoryAdjustment
{
    public class InitInventoryAdjustmentModel
    {
        public long WarehouseId { get; set; }
        public IList<InitInventoryAdjustmentItemModel> Items { get; set; }
    }
}
