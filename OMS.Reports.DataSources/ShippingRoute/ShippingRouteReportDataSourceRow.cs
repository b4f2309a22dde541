/*
 * Holds one route's header for a shipping-route report: the date, number, driver, truck,
 * warehouse, carrier and ship-to names, the route-level totals, and the list of order rows listed
 * under it. It extends BaseReportRow.
 */
using System;
using System.Collections.Generic;
using DevExpress.DataAccess.ObjectBinding;

namespace OMS.Reports.DataSources.ShippingRoute;

[HighlightedClass]
public class ShippingRouteReportDataSourceRow : BaseReportRow
{
    [HighlightedMember]
    public DateTime? RouteDate { get; set; }
    [HighlightedMember]
    public string? RouteNumber { get; set; }
    [HighlightedMember]
    public string? TruckDriver { get; set; }
    [HighlightedMember]
    public string? Truck { get; set; }
    [HighlightedMember]
    public string? WarehouseName { get; set; }
    /// <summary>
    /// Child order rows. The list is nullable, so a route may carry no list at all rather than an
    /// empty one.
    /// </summary>
    [HighlightedMember]
    public IList<ShippingRouteReportOrderDataSourceRow>? Orders { get; set; }
    /// <summary>
    /// The totals are plain settable values that nothing in this class computes from Orders, so
    /// they can disagree with Orders if either is changed alone.
    /// </summary>
    [HighlightedMember]
    public int TotalStopsCount { get; set; }
    [HighlightedMember]
    public int TotalOrdersCount { get; set; }
    [HighlightedMember]
    public int TotalPallets { get; set; }
    [HighlightedMember]
    public decimal TotalWeight { get; set; }
    [HighlightedMember]
    public string? Note { get; set; }
    [HighlightedMember]
    public int TotalPickUp { get; set; }
    /// <summary>
    /// A nullable decimal kept apart from the integer TotalPallets, so it can hold a fractional
    /// pallet count or be left absent.
    /// </summary>
    [HighlightedMember]
    public decimal? Pallets { get; set; }
    [HighlightedMember]
    public decimal? TotalQty { get; set; }
    [HighlightedMember]
    public DateTime? CurrentDate { get; set; }
    [HighlightedMember]
    public string? ShippingZone { get; set; }
    /// <summary>
    /// Set by whoever fills the row alongside ShippingZone; the class does not derive it.
    /// </summary>
    [HighlightedMember]
    public bool IsMultipleZones { get; set; }
    [HighlightedMember]
    public string? CarrierName { get; set; }
    [HighlightedMember]
    public string? ShipToLineOneName { get; set; }
    [HighlightedMember]
    public string? ShipToLineTwoName { get; set; }
}
