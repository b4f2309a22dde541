/*
 * Bundles the separate row lists that one merged shipping-route report reads: route rows plus
 * invoice, ship-order, vendor-credit, customer-credit and purchase-order rows. Each kind of row is
 * kept in its own list rather than mixed into one sequence.
 */
using System.Collections.Generic;
using DevExpress.DataAccess.ObjectBinding;
using OMS.Reports.DataSources.CustomerCreditReport;
using OMS.Reports.DataSources.VendorCredit;

namespace OMS.Reports.DataSources.ShippingRoute;

[HighlightedClass]
public class ShippingRouteMergedReportDataSourceRow
{
    /// <summary>
    /// None of these lists is initialized here, so each stays null until a caller assigns it, and
    /// readers must handle null even though the types are not marked nullable.
    /// </summary>
    [HighlightedMember]
    public List<ShippingRouteReportDataSourceRow> RouteDataSources { get; set; }
    [HighlightedMember]
    public List<InvoiceDataSourceRow> InvoiceDataSources { get; set; }
    [HighlightedMember]
    public List<ShipOrderDataSourceRow> ShipOrderDataSources { get; set; }
    [HighlightedMember]
    public List<VendorCreditDataSourceRow> VendorCreditDataSources { get; set; }
    [HighlightedMember]
    public List<CustomerCreditDataSourceRow> CustomerCreditDataSources { get; set; }
    [HighlightedMember]
    public List<PurchaseOrderDataSourceRow> PurchaseOrderDataSources { get; set; }
}
