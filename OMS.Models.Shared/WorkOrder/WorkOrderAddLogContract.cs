/*
 * Ties a set of scan log entries, by id, to one work order; the list may be null.
 */
using OMS.Models.Shared.WorkOrder;
using OMS.Shared.Common.Enums;
using System;
using System.Collections.Generic;

namespace OMS.Models.Shared.WorkOrder
{
    public class WorkOrderAddLogContract
    {
        public Int64 WorkOrderId {get;set;}
        public IList<Int64>? ScanLogIds {get;set;}
    }
}
