/*
 * One item line inside an order on the shipping-route report, with optional ship quantity,
 * per-case and case quantities, weight and a pallet value.
 */
using DevExpress.DataAccess.ObjectBinding;

namespace OMS.Reports.DataSources.ShippingRoute;

[HighlightedClass]
public class ShippingRouteReportItemDataSourceRow
{
    [HighlightedMember]
    public long? Id { get; set; }
    [HighlightedMember]
    public string? ItemName { get; set; }
    [HighlightedMember]
    public string? ItemDescription { get; set; }
    [HighlightedMember]
    public decimal? ShipQty { get; set; }
    [HighlightedMember]
    public decimal? QtyPerCase { get; set; }
    [HighlightedMember]
    public decimal? CasesQty { get; set; }
    /// <summary>
    /// Pallets is text here, unlike the numeric pallet fields on the order and route rows, so it
    /// cannot be added up directly.
    /// </summary>
    [HighlightedMember]
    public string? Pallets { get; set; }
    [HighlightedMember]
    public decimal? Weight { get; set; }
}
