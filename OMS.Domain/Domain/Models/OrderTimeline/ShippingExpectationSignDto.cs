namespace OMS.Domain.Models.OrderTimeline;

/// <summary>
/// Shipping expectation attached to an order timeline result. Its callers (the invoice
/// quick view) read no member of it.
/// </summary>
public class ShippingExpectationSignDto
{
}
