/*
 * Pairs a sale order id with that order's restriction summary.
 */
namespace OMS.Models.Shared.SaleOrder.Restriction;

public class SaleOrderRestrictionEntryDto
{
    public long SaleOrderId { get; set; }

    public OrderRestrictionInfoDto RestrictionInfo { get; set; }
}
