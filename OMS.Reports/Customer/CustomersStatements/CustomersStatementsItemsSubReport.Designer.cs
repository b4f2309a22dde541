namespace OMS.Reports.Customer.CustomersStatements
{
    partial class CustomersStatementsItemsSubReport
    {
        private void InitializeComponent()
        {
            DevExpress.XtraReports.ReportInitializer reportInitializer = new DevExpress.XtraReports.ReportInitializer(this, "OMS.Reports.Customer.CustomersStatements.CustomersStatementsItemsSubReport.vsrepx");

            this.TopMargin = reportInitializer.GetControl<DevExpress.XtraReports.UI.TopMarginBand>("TopMargin");
            this.Detail = reportInitializer.GetControl<DevExpress.XtraReports.UI.DetailBand>("Detail");
            this.BottomMargin = reportInitializer.GetControl<DevExpress.XtraReports.UI.BottomMarginBand>("BottomMargin");
            this.xrHeaderTable = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRTable>("xrHeaderTable");
            this.xrTableCellDateTitle = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("xrTableCellDateTitle");
            this.xrTableCellShipDateTitle = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("xrTableCellShipDateTitle");
            this.xrMainTable = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRTable>("xrMainTable");
            this.xrTableCellShipDate = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("xrTableCellShipDate");
            this.rtDescription = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRRichText>("rtDescription");
            this.Detail.Controls.AddRange(new DevExpress.XtraReports.UI.XRControl[] { this.xrHeaderTable, this.xrMainTable, this.rtDescription });

            this.rtDescription.BeforePrint += this.rtDescription_BeforePrint;
        }

        private DevExpress.XtraReports.UI.XRTable xrHeaderTable;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCellDateTitle;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCellShipDateTitle;
        private DevExpress.XtraReports.UI.XRTable xrMainTable;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCellShipDate;
        private DevExpress.XtraReports.UI.XRRichText rtDescription;
        private DevExpress.XtraReports.UI.TopMarginBand TopMargin;
        private DevExpress.XtraReports.UI.DetailBand Detail;
        private DevExpress.XtraReports.UI.BottomMarginBand BottomMargin;
    }
}
