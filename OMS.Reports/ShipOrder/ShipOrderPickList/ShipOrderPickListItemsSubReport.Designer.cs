namespace OMS.Reports.ShipOrder.ShipOrderPickList
{
    partial class ShipOrderPickListItemsSubReport
    {
        private void InitializeComponent()
        {
            DevExpress.XtraReports.ReportInitializer reportInitializer = new DevExpress.XtraReports.ReportInitializer(this, "OMS.Reports.ShipOrder.ShipOrderPickList.ShipOrderPickListItemsSubReport.vsrepx");

            this.TopMargin = reportInitializer.GetControl<DevExpress.XtraReports.UI.TopMarginBand>("TopMargin");
            this.Detail = reportInitializer.GetControl<DevExpress.XtraReports.UI.DetailBand>("Detail");
            this.BottomMargin = reportInitializer.GetControl<DevExpress.XtraReports.UI.BottomMarginBand>("BottomMargin");
            this.xrMainTable = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRTable>("xrMainTable");
            this.xrTableCellItemName = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("xrTableCellItemName");
            this.xrTableCellUom = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("xrTableCellUom");
            this.xrTableCellCases = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("xrTableCellCases");
            this.xrTableCellBoxes = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("xrTableCellBoxes");
            this.xrTableCellPallet = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("xrTableCellPallet");
            this.xrHeaderTable = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRTable>("xrHeaderTable");
            this.xrTableCellItemNameTitle = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("xrTableCellItemNameTitle");
            this.xrTableCellUomTitle = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("xrTableCellUomTitle");
            this.xrTableCellCasesTitle = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("xrTableCellCasesTitle");
            this.xrTableCellBoxesTitle = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("xrTableCellBoxesTitle");
            this.xrTableCellPalletTitle = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("xrTableCellPalletTitle");
            this.xrTableCellDescription = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("xrTableCellDescription");
            this.Detail.Controls.AddRange(new DevExpress.XtraReports.UI.XRControl[] { this.xrMainTable, this.xrHeaderTable });
        }

        private DevExpress.XtraReports.UI.XRTable xrMainTable;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCellItemName;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCellUom;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCellCases;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCellBoxes;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCellPallet;
        private DevExpress.XtraReports.UI.XRTable xrHeaderTable;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCellItemNameTitle;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCellUomTitle;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCellCasesTitle;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCellBoxesTitle;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCellPalletTitle;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCellDescription;
        private DevExpress.XtraReports.UI.TopMarginBand TopMargin;
        private DevExpress.XtraReports.UI.DetailBand Detail;
        private DevExpress.XtraReports.UI.BottomMarginBand BottomMargin;
    }
}
