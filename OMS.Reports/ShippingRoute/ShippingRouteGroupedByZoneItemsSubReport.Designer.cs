namespace OMS.Reports.ShippingRoute
{
    partial class ShippingRouteGroupedByZoneItemsSubReport
    {
        private void InitializeComponent()
        {
            DevExpress.XtraReports.ReportInitializer reportInitializer = new DevExpress.XtraReports.ReportInitializer(this, "OMS.Reports.ShippingRoute.ShippingRouteGroupedByZoneItemsSubReport.vsrepx");

            this.TopMargin = reportInitializer.GetControl<DevExpress.XtraReports.UI.TopMarginBand>("TopMargin");
            this.Detail = reportInitializer.GetControl<DevExpress.XtraReports.UI.DetailBand>("Detail");
            this.BottomMargin = reportInitializer.GetControl<DevExpress.XtraReports.UI.BottomMarginBand>("BottomMargin");
            this.xrHeaderTable = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRTable>("xrHeaderTable");
            this.xrTableCellCarrierTitle = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("xrTableCellCarrierTitle");
            this.xrTableCellShipToNameTitle = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("xrTableCellShipToNameTitle");
            this.xrTableCellShipToLine1Title = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("xrTableCellShipToLine1Title");
            this.Detail.Controls.AddRange(new DevExpress.XtraReports.UI.XRControl[] { this.xrHeaderTable });
        }

        private DevExpress.XtraReports.UI.XRTable xrHeaderTable;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCellCarrierTitle;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCellShipToNameTitle;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCellShipToLine1Title;
        private DevExpress.XtraReports.UI.TopMarginBand TopMargin;
        private DevExpress.XtraReports.UI.DetailBand Detail;
        private DevExpress.XtraReports.UI.BottomMarginBand BottomMargin;
    }
}
