/*
 * Returned after a work order is saved: the id and the number of the stored order.
 */
namespace OMS.Models.Shared.WorkOrder.Save;

public class SaveWorkOrderResult
{
    public long Id { get; set; }
    public string Number { get; set; }
}
