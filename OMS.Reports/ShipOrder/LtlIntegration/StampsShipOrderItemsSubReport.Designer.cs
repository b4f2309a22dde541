namespace OMS.Reports.ShipOrder.LtlIntegration
{
    partial class StampsShipOrderItemsSubReport
    {
        private void InitializeComponent()
        {
            DevExpress.XtraReports.ReportInitializer reportInitializer = new DevExpress.XtraReports.ReportInitializer(this, "OMS.Reports.ShipOrder.LtlIntegration.StampsShipOrderItemsSubReport.vsrepx");

            this.TopMargin = reportInitializer.GetControl<DevExpress.XtraReports.UI.TopMarginBand>("TopMargin");
            this.Detail = reportInitializer.GetControl<DevExpress.XtraReports.UI.DetailBand>("Detail");
            this.BottomMargin = reportInitializer.GetControl<DevExpress.XtraReports.UI.BottomMarginBand>("BottomMargin");
            this.xrMainTable = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRTable>("xrMainTable");
            this.xrTableCellItemName = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("xrTableCellItemName");
            this.xrTableCellDescription = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("xrTableCellDescription");
            this.xrTableCellManufacturerPartNumber = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("xrTableCellManufacturerPartNumber");
            this.xrTableCellQty = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("xrTableCellQty");
            this.xrTableCellLocation = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("xrTableCellLocation");
            this.xrTableCellItemNameTitle = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("xrTableCellItemNameTitle");
            this.xrTableCellDescriptionTitle = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("xrTableCellDescriptionTitle");
            this.xrTableCellManufacturerPartNumberTitle = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("xrTableCellManufacturerPartNumberTitle");
            this.xrTableCellQtyTitle = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("xrTableCellQtyTitle");
            this.xrTableCellLocationTitle = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("xrTableCellLocationTitle");
            this.xrHeaderTable = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRTable>("xrHeaderTable");
            this.rtQty = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRRichText>("rtQty");
            this.trTitles = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRTableRow>("trTitles");
            this.Detail.Controls.AddRange(new DevExpress.XtraReports.UI.XRControl[] { this.xrMainTable, this.xrHeaderTable, this.rtQty });

            this.rtQty.BeforePrint += this.rtQty_BeforePrint;
            this.trTitles.BeforePrint += this.trTitles_BeforePrint;
        }

        private DevExpress.XtraReports.UI.XRTable xrMainTable;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCellItemName;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCellDescription;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCellManufacturerPartNumber;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCellQty;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCellLocation;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCellItemNameTitle;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCellDescriptionTitle;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCellManufacturerPartNumberTitle;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCellQtyTitle;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCellLocationTitle;
        private DevExpress.XtraReports.UI.XRTable xrHeaderTable;
        private DevExpress.XtraReports.UI.XRRichText rtQty;
        private DevExpress.XtraReports.UI.XRTableRow trTitles;
        private DevExpress.XtraReports.UI.TopMarginBand TopMargin;
        private DevExpress.XtraReports.UI.DetailBand Detail;
        private DevExpress.XtraReports.UI.BottomMarginBand BottomMargin;
    }
}
