/*
 * Outgoing summary of a production request: order number, customer, name, description, quantity,
 * performer, zone and date. It carries data only and has no behavior.
 */
using OMS.Models.Schedule.Production.Enums;
using OMS.Models.Shared.Item.SellingItem;
using OMS.Models.Shared.WorkOrder;

namespace OMS.Models.Schedule.Production;

/// <summary>
/// Outgoing model
/// </summary>
public class ProductionRequestProductionInfo
{
    public string OrderNumber { get; set; }
    public string CustomerName { get; set; }
    public string Name { get; set; }
    public string Description { get; set; }
    public decimal Qty { get; set; }
    public string PerformerName { get; set; }
    public string ZoneName { get; set; }
    public DateTime Date { get; set; }
}
