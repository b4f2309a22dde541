/*
 * Allocation request for assembly order lines, with one parameter per line plus an optional
 * warehouse id.
 */
using OMS.Models.Shared.AllocationManager;
using System.Collections.Generic;

namespace OMS.Models.Shared.AssemblyOrder
{
    public class AssemblyOrderAllocationInfo
    {
        public IList<AssemblyOrderItemAllocationParam> Ids { get; set; }

        public long? WarehouseId { get; set; }
    }
}
