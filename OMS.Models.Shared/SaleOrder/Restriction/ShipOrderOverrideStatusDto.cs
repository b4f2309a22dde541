/*
 * Override and admin-approval flags for one ship order, listed under a credit hold override.
 */
namespace OMS.Models.Shared.SaleOrder.Restriction;

public class ShipOrderOverrideStatusDto
{
    public long ShipOrderId { get; set; }

    public string ShipOrderNumber { get; set; }

    public bool IsOverridden { get; set; }

    public bool AdminApproved { get; set; }
}
