namespace OMS.Domain.Models.OrderTimeline;

/// <summary>
/// Shipping expectation attached to an order timeline result. Written from its callers (the invoice
/// quick view), which read no member of it.
/// </summary>
public class ShippingExpectationSignDto
{
}
