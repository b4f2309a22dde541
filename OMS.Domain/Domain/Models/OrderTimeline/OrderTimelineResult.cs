namespace OMS.Domain.Models.OrderTimeline;

/// <summary>
/// One result (issue) of an order line's timeline, shown in the line's issue information.
/// It holds only the member its callers (the invoice quick view) set.
/// </summary>
public class OrderTimelineResult
{
    public ShippingExpectationSignDto Expectation { get; set; }
}
