/*
 * Request to reserve inventory: a list of item lines plus an optional warehouse id.
 */
using System.Collections.Generic;

namespace OMS.Models.Schedule.Common.Contracts
{
    public class ReserveInventoryContract
    {
        public IList<ReserveInventoryItemContract> Items { get; set; }
        public long? WarehouseId { set; get; }
    }
}
