namespace OMS.Reports.TransferOrder
{
    partial class TransferOrderItemsSubReport
    {
        private void InitializeComponent()
        {
            DevExpress.XtraReports.ReportInitializer reportInitializer = new DevExpress.XtraReports.ReportInitializer(this, "OMS.Reports.TransferOrder.TransferOrderItemsSubReport.vsrepx");

            this.TopMargin = reportInitializer.GetControl<DevExpress.XtraReports.UI.TopMarginBand>("TopMargin");
            this.Detail = reportInitializer.GetControl<DevExpress.XtraReports.UI.DetailBand>("Detail");
            this.BottomMargin = reportInitializer.GetControl<DevExpress.XtraReports.UI.BottomMarginBand>("BottomMargin");
            this.xrMainTable = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRTable>("xrMainTable");
            this.xrTableCellUom = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("xrTableCellUom");
            this.xrTableCellQtyPerCase = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("xrTableCellQtyPerCase");
            this.xrTableCellCases = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("xrTableCellCases");
            this.xrTableCellCartonPerPalletQty = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("xrTableCellCartonPerPalletQty");
            this.xrTableCelNumberOfPallets = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("xrTableCelNumberOfPallets");
            this.xrHeaderTable = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRTable>("xrHeaderTable");
            this.xrTableCellQtyPerCaseTitle = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("xrTableCellQtyPerCaseTitle");
            this.xrTableCellCasesTitle = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("xrTableCellCasesTitle");
            this.xrTableCellCartonPerPalletTitle = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("xrTableCellCartonPerPalletTitle");
            this.xrTableCellNumberOfPalletsTitle = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("xrTableCellNumberOfPalletsTitle");
            this.xrTableCellUomTitle = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("xrTableCellUomTitle");
            this.trTitles = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRTableRow>("trTitles");
            this.trHeader = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRTableRow>("trHeader");
            this.trValues = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRTableRow>("trValues");
            this.rtHeaderName = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRRichText>("rtHeaderName");
            this.xrTableCellNumber = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("xrTableCellNumber");
            this.Detail.Controls.AddRange(new DevExpress.XtraReports.UI.XRControl[] { this.xrMainTable, this.xrHeaderTable, this.rtHeaderName });

            this.trTitles.BeforePrint += this.trTitles_BeforePrint;
            this.trHeader.BeforePrint += this.trHeader_BeforePrint;
            this.trValues.BeforePrint += this.trValues_BeforePrint;
            this.rtHeaderName.BeforePrint += this.rtHeaderName_BeforePrint;
            this.xrTableCellNumber.BeforePrint += this.xrTableCellNumber_BeforePrint;
        }

        private DevExpress.XtraReports.UI.XRTable xrMainTable;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCellUom;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCellQtyPerCase;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCellCases;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCellCartonPerPalletQty;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCelNumberOfPallets;
        private DevExpress.XtraReports.UI.XRTable xrHeaderTable;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCellQtyPerCaseTitle;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCellCasesTitle;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCellCartonPerPalletTitle;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCellNumberOfPalletsTitle;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCellUomTitle;
        private DevExpress.XtraReports.UI.XRTableRow trTitles;
        private DevExpress.XtraReports.UI.XRTableRow trHeader;
        private DevExpress.XtraReports.UI.XRTableRow trValues;
        private DevExpress.XtraReports.UI.XRRichText rtHeaderName;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCellNumber;
        private DevExpress.XtraReports.UI.TopMarginBand TopMargin;
        private DevExpress.XtraReports.UI.DetailBand Detail;
        private DevExpress.XtraReports.UI.BottomMarginBand BottomMargin;
    }
}
