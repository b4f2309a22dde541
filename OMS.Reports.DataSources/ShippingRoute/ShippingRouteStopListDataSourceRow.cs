/*
 * Data for a route stop-list printout: a container row with the route number and a list of item
 * rows, one per stop, each with customer, ship number, zone, address and stop position.
 */
using DevExpress.DataAccess.ObjectBinding;
using System.Collections.Generic;

namespace OMS.Reports.DataSources.ShippingRoute;

[HighlightedClass]
public class ShippingRouteStopListDataSourceRow
{
    /// <summary>
    /// An explicit empty public constructor that sets no defaults, so Items starts null and
    /// PrintBlank false.
    /// </summary>
    public ShippingRouteStopListDataSourceRow()
    {
    }

    [HighlightedMember]
    public IList<ShippingRouteStopListItemDataSourceRow>? Items { get; set; }

    /// <summary>
    /// PrintBlank exists on both the container and each item; the two are independent and nothing
    /// here keeps them in step.
    /// </summary>
    [HighlightedMember]
    public bool PrintBlank { get; set; }

    [HighlightedMember]
    public string? RouteNumber { get; set; }
}

[HighlightedClass]
public class ShippingRouteStopListItemDataSourceRow
{
    [HighlightedMember]
    public string? CustomerName { get; set; }

    [HighlightedMember]
    public string? ShipNumber { get; set; }

    [HighlightedMember]
    public string? Zone { get; set; }

    [HighlightedMember]
    public string? ShippingAddress { get; set; }

    /// <summary>
    /// A nullable decimal kept beside the text StopLabel and the Fixed flag; the class does not
    /// derive one from the other.
    /// </summary>
    [HighlightedMember]
    public decimal? Stop { get; set; }

    [HighlightedMember]
    public string? StopLabel { get; set; }

    [HighlightedMember]
    public bool Fixed { get; set; }

    [HighlightedMember]
    public bool PrintBlank { get; set; }
}
