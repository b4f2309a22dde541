namespace OMS.Domain.Models.OrderTimeline;

/// <summary>
/// One result (issue) of an order line's timeline, shown in the line's issue information.
/// Written from its callers (the invoice quick view), so it holds only the member they set.
/// </summary>
public class OrderTimelineResult
{
    public ShippingExpectationSignDto Expectation { get; set; }
}
