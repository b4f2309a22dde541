/*
 * A list row for a simple work order task. It holds status, quantities, due date, job number,
 * assigned user, parent simple work order, linked sale order, customer, station, note and items.
 */
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Enums.WorkOrder.Simple;
using Newtonsoft.Json;

namespace OMS.Models.Shared.WorkOrder.Simple;

public class SimpleWorkOrderTaskListDto : NameDto
{
    public SimpleWorkOrderTaskStatus Status { get; set; }
    public decimal? Qty { get; set; }
    public decimal? CompleteQty { get; set; }
    public DateTime? DueDate { get; set; }
    /// <summary>
    /// This is a lifted comparison: with no DueDate it gives false. A task due at any time today is
    /// not overdue.
    /// </summary>
    public bool Overdue => DueDate < DateTime.Today;
    public string JobNumber { get; set; }
    public long? AssignedUserId { get; set; }
    public string AssignedUser { get; set; }
    public long? SimpleWorkOrderId { get; set; }
    public string SimpleWorkOrderNumber { get; set; }
    public long? SaleOrderId { get; set; }
    public string SaleOrderNumber { get; set; }

    /// <summary>
    /// Фамилия и Имя заказчика.
    /// </summary>
    public string CustomerName { get; set; }

    /// <summary>
    /// The JSON carries the WorkOrderStation object, not its id.
    /// </summary>
    [JsonIgnore]
    public long? WorkOrderStationId { get; set; }
    public NameDescriptionDto WorkOrderStation { get; set; }
    public string Note { get; set; }
    public IList<SimpleWorkOrderItemDto> Items { get; set; }
}
