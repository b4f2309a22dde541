/*
 * Flags whether the order with the given nullable id counts as available.
 */
namespace OMS.Models.Shared.SaleOrder;

public class SaleOrdersAvailabilityDto
{
    public long? Id { get; set; }
    public bool IsAvailableOrder { get; set; }
}
