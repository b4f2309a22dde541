using System.Collections.Generic;
using System.Linq;

namespace OMS.Domain.Models.OrderTimeline;

/// <summary>
/// Timeline of one order line as the server sends it: the results (issues) found along the line's
/// way and the shipping expectation that applies when a result carries none. It holds
/// only the members its callers (the invoice quick view) read.
/// </summary>
public class OrderTimeLineModel
{
    public List<OrderTimelineResult> Results { get; set; } = new();

    public ShippingExpectationSignDto DefaultExpectation { get; set; }

    /// <summary>
    /// The results in the order sent; a missing list gives none.
    /// </summary>
    public IEnumerable<OrderTimelineResult> GetOrderTimelineResult() =>
        Results ?? Enumerable.Empty<OrderTimelineResult>();
}
