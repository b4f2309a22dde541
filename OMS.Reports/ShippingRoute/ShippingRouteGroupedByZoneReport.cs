/*
 * Fills the zone-grouped shipping route report: for each current row it passes that row's carrier
 * and ship-to names and order list to the items subreport, and it writes a zone-aware page counter
 * into a label.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using DevExpress.XtraPrinting;
using DevExpress.XtraReports.UI;
using OMS.Reports.DataSources.ShippingRoute;

#nullable enable

namespace OMS.Reports.ShippingRoute
{
    /// <summary>
    /// This report shows the shipping route grouped by zone.
    /// </summary>
    public partial class ShippingRouteGroupedByZoneReport : XtraReport
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ShippingRouteGroupedByZoneReport"/> class.
        /// </summary>
        public ShippingRouteGroupedByZoneReport()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The sender is expected to be an XRSubreport whose ReportSource is the items subreport,
        /// so the header values are set just before it prints.
        /// </summary>
        private void ItemsListSubReport_BeforePrint(object sender, CancelEventArgs e)
        {
            var itemListSubrpt = (ShippingRouteGroupedByZoneItemsSubReport)((XRSubreport)sender).ReportSource;
            var row = GetCurrentRow() as ShippingRouteReportDataSourceRow;
            // A missing row or null Orders yields an empty list, so the subreport gets no rows
            // instead of a null data source.
            var data = row?.Orders?.ToList() ?? new List<ShippingRouteReportOrderDataSourceRow>();
            itemListSubrpt.CarrierName = row?.CarrierName;
            itemListSubrpt.ShipToLineOneName = row?.ShipToLineOneName;
            itemListSubrpt.ShipToLineTwoName = row?.ShipToLineTwoName;
            itemListSubrpt.DataSource = data;
        }

        /// <summary>
        /// Handle the print on page event.
        /// </summary>
        private void lblPageInfo_PrintOnPage(object sender, PrintOnPageEventArgs e)
        {
            if (GetCurrentRow() is ShippingRouteReportDataSourceRow row && sender is XRLabel lbl)
            {
                var zoneLabel = row.IsMultipleZones ? "Zones" : "Zone";
                // PageIndex is zero-based. For example, index 0 of 3 pages with zone "A" gives
                // "Zone: A - Page 1 of 3", and an empty zone gives "Page 1 of 3".
                lbl.Text = string.IsNullOrEmpty(row.ShippingZone) 
                    ? $"Page {e.PageIndex + 1} of {e.PageCount}" 
                    : $"{zoneLabel}: {row.ShippingZone} - Page {e.PageIndex + 1} of {e.PageCount}";
            }
        }
    }
}
