/*
 * Holds a related ship order's bucket as a nullable int, plus whether it is on hold.
 */
namespace OMS.Models.Shared.SaleOrder;

public class SaleOrderRelatedShipOrderInfoDto
{
    public int? RelatedShipOrderBucket { get; set; }
    public bool IsHoldOnRelatedShipOrder { get; set; }
}
