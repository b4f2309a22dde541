/*
 * Describes one row of a production list: the plan and request ids it groups, its source, assembly
 * orders, items, quantity and customer. It also carries production status, linked work orders with
 * their tickets and stations, item set and marker name. It has no behavior, so code outside this
 * class sets every value.
 */
using OMS.Models.Schedule.Production.Enums;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.WorkOrder;
using OMS.Shared.Common.Enums.WorkOrder;

namespace OMS.Models.Schedule.Production;

public class NewProductionListItemModel : BaseDto
{
    public IList<long> ProductionPlanIds { get; set; }
    public IList<long> ProductionRequestIds { get; set; }
    public NameDto Source { get; set; }
    public IList<NameDto> AssemblyOrders { get; set; }
    public string BatchNumber { get; set; }
    public IList<NameQtyDescriptionDto> Items { get; set; }
    public decimal Qty { get; set; }
    public DateTime? Date { get; set; }
    public string CustomerName { get; set; }
    public string CustomerPO { get; set; }
    public NewProductionStatus ProductionStatus { get; set; }
    public IList<WorkOrderWithStatusDto> WorkOrders { get; set; }
    public WorkOrderStatus WorkOrderStatus { get; set; }
    public IList<long> WorkOrderTicketIds { get; set; }
    public IList<WorkOrderTicketStationDto> WorkOrderStations { get; set; }
    public string ItemSet { get; set; }
    public string MarkerName { get; set; }

    /// <summary>
    /// Unlike Qty, ReceivedQty is nullable, so a row can have no received amount at all.
    /// </summary>
    public decimal? ReceivedQty { get; set; }
}
