using System;
using System.Collections.Generic;
using OMS.Models.Shared.Base;

namespace OMS.Models.Shared.SaleOrder.AllocationManagement;

/// <summary>
/// A production line request offered for reservation in the allocation manager, with its work
/// order, the sale orders it serves and the quantity still free to reserve.
/// </summary>
public class SaleOrderAllocationManagementProductionLineRequestItemModel : BaseDto
{
    public DateTime? RequestDate { get; set; }
    public string RequestNumber { get; set; }
    public IList<NameDto> SaleOrders { get; set; }
    public long? WorkOrderId { get; set; }
    public string WorkOrderNumber { get; set; }
    public string WarehouseName { get; set; }
    public decimal RequestedQty { get; set; }
    public decimal ProducedQty { get; set; }
    public decimal ReceivedQty { get; set; }
    public decimal AvailableToReserveQty { get; set; }
    public decimal? ReservedQty { get; set; }
}
