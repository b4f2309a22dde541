/*
 * Sale order linked to a work order, with line id, allocated and shipped quantities.
 */
using System;
using OMS.Models.Shared.Base;

namespace OMS.Models.Shared.WorkOrder
{
    public class WorkOrderSaleOrderDto : NameDto
    {
        public Int64? SaleOrderItemId {get;set;}
        public Decimal AllocatedQty {get;set;}
        public Decimal ShippedQty {get;set;}
    }
}
