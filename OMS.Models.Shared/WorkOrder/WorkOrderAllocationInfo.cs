/*
 * Bundles bill-of-material allocation parameters for a work order with an optional warehouse id;
 * both may be null.
 */
using OMS.Models.Shared.AllocationManager;
using OMS.Shared.Common.Interfaces;
using System;
using System.Collections.Generic;

namespace OMS.Models.Shared.WorkOrder
{
    public class WorkOrderAllocationInfo
    {
        public IList<WorkOrderBillOfMaterialAllocationParam>? Ids {get;set;}
        public Int64? WarehouseId {get;set;}
    }
}
