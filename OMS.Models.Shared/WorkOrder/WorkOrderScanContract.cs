/*
 * A batch of scanned bill-of-material items for one work order, with a total-quantity update flag.
 */
using System;
using System.Collections.Generic;

namespace OMS.Models.Shared.WorkOrder
{
    public class WorkOrderScanContract
    {
        /// <summary>
        /// Starts with an empty item list so scans can be added without a null check.
        /// </summary>
        public WorkOrderScanContract()
        {
            this.BillOfMaterials = new List<WorkOrderScanItemContract>();
        }

        public Int64 WorkOrderId {get;set;}
        public Boolean UpdateTotalQty {get;set;}

        public IList<WorkOrderScanItemContract> BillOfMaterials {get;set;}
    }
}
