/*
 * A flat ticket row for lists, holding the names and numbers of its work order, assembly order,
 * sale order and customer rather than nested objects.
 */
using System;
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Enums.WorkOrder;
using OMS.Shared.Common.Models;

namespace OMS.Domain.Models.WorkOrderTicket;

public class WorkOrderTicketListItemModel : IdModel, IBaseListItemModel
{
    public string TicketName { get; set; }
    public long WorkOrderId { get; set; }
    public string WorkOrderName { get; set; }
    public long? AssemblyOrderId { get; set; }
    public string AssemblyOrderNumber { get; set; }
    public long? SaleOrderId { get; set; }
    public string SaleOrderNumber { get; set; }
    public string CustomerName { get; set; }
    public string Description { get; set; }
    /// <summary>
    /// EstimatedMinutes and the assembly and sale order ids may be null, while Qty and CreateDate
    /// are non-nullable.
    /// </summary>
    public long? EstimatedMinutes { get; set; }
    public string AssignedUserName { get; set; }
    public decimal Qty { get; set; }
    public WorkOrderTicketStatus Status { get; set; }
    public DateTime CreateDate { get; set; }

    /// <summary>
    /// Shows TicketName, which gives null when it is not set.
    /// </summary>
    public override string ToString() => TicketName;
}
