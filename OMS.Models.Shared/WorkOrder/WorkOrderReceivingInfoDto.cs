/*
 * Flags telling whether a work order has a sale order, received quantity and processed transfers.
 */
using System;

namespace OMS.Models.Shared.WorkOrder
{
    public class WorkOrderReceivingInfoDto
    {
        public Boolean HasSaleOrder { get; set; }
        public Boolean HasReceivedQty { get; set; }
        public Boolean HasProcessedTransfers { get; set; }
    }
}
