/*
 * A request to set the show-on-pick-order flag of one bill-of-material line, found by its work
 * order id and line id.
 */
namespace OMS.Models.Shared.WorkOrder.Save;

public class SaveWorkOrderBomShowOnPickOrderContract
{
    public long WorkOrderId { get; set; }
    public long BomId { get; set; }
    public bool ShowOnPickOrder { get; set; }
}
