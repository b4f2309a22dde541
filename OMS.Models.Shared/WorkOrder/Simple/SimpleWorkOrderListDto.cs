/*
 * A list row for a simple work order: its number from NumberDto, plus status, linked sale order
 * and customer name.
 */
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Enums.WorkOrder.Simple;

namespace OMS.Models.Shared.WorkOrder.Simple;

public class SimpleWorkOrderListDto : NumberDto
{
    public SimpleWorkOrderStatus Status { get; set; }
    public long? SaleOrderId { get; set; }
    public string SaleOrderNumber { get; set; }
    public string CustomerName { get; set; }
}
