/*
 * A request to un-reserve a work order by its id, with an action type, a reason and the sale order
 * items to act on as id and quantity pairs.
 */
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Enums.WorkOrder;

namespace OMS.Models.Shared.WorkOrder;

public class WorkOrderUnReserveModel : IdModel
{
  public WorkOrderUnreserveActionType ActionType { get; set; }
  public string Reason { get; set; }
  public IList<IdQtyDto> SaleOrderItems { get; set; }
}
