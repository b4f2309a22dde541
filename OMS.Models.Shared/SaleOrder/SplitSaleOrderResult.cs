/*
 * Reports the source order id, the ids of orders made from it, and whether the source was removed.
 */
namespace OMS.Models.Shared.SaleOrder;

public class SplitSaleOrderResult
{
    public long OriginalSaleOrderId { get; set; }
    public IList<long> NewSaleOrderIds { get; set; }
    public bool OriginalSaleWasDeleted { get; set; }
}
