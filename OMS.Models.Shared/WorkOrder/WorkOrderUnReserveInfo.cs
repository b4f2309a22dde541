/*
 * Quantities shown before un-reserving a work order, broken down by allocation and production
 * stage, with the unit name and the sale orders involved.
 */
namespace OMS.Models.Shared.WorkOrder;

public class WorkOrderUnReserveInfo
{
  public decimal OrderedQty { get; set; }
  public string UnitOfMeasure { get; set; }
  public decimal NotAllocatedQty { get; set; }
  public decimal AllocatedToSoQty { get; set; }
  public decimal InProductionQty { get; set; }
  public decimal ProducedQty { get; set; }
  public decimal ReceivedQty { get; set; }
  public IList<WorkOrderSaleOrderDto> SaleOrders { get; set; }
}
