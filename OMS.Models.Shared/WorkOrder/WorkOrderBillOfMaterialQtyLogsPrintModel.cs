/*
 * Picks the quantity log entries of one work order to print.
 */
using System;
using System.Collections.Generic;

namespace OMS.Models.Shared.WorkOrder
{
    public class WorkOrderBillOfMaterialQtyLogsPrintModel
    {
        public Int64 WorkOrderId {get;set;}
        public IList<Int64>? SelectedLogIds {get;set;}
    }
}
