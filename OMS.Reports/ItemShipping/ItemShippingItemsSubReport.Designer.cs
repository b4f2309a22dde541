namespace OMS.Reports.ItemShipping
{
    partial class ItemShippingItemsSubReport
    {
        private void InitializeComponent()
        {
            DevExpress.XtraReports.ReportInitializer reportInitializer = new DevExpress.XtraReports.ReportInitializer(this, "OMS.Reports.ItemShipping.ItemShippingItemsSubReport.vsrepx");

            this.TopMargin = reportInitializer.GetControl<DevExpress.XtraReports.UI.TopMarginBand>("TopMargin");
            this.Detail = reportInitializer.GetControl<DevExpress.XtraReports.UI.DetailBand>("Detail");
            this.BottomMargin = reportInitializer.GetControl<DevExpress.XtraReports.UI.BottomMarginBand>("BottomMargin");
            this.xrTableCellItemPrice = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("xrTableCellItemPrice");
            this.xrTableCellTotalPrice = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("xrTableCellTotalPrice");
            this.xrMainTable = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRTable>("xrMainTable");
            this.xrTableCellItemName = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("xrTableCellItemName");
            this.xrTableCellUom = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("xrTableCellUom");
            this.xrHeaderTable = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRTable>("xrHeaderTable");
            this.xrTableCellItemNameTitle = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("xrTableCellItemNameTitle");
            this.xrTableCellItemPriceTitle = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("xrTableCellItemPriceTitle");
            this.xrTableCellTotalPriceTitle = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("xrTableCellTotalPriceTitle");
            this.xrTableCellUomTitle = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("xrTableCellUomTitle");
            this.trTitles = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRTableRow>("trTitles");
            this.Detail.Controls.AddRange(new DevExpress.XtraReports.UI.XRControl[] { this.xrMainTable, this.xrHeaderTable });

            this.trTitles.BeforePrint += this.trTitles_BeforePrint;
        }

        private DevExpress.XtraReports.UI.XRTableCell xrTableCellItemPrice;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCellTotalPrice;
        private DevExpress.XtraReports.UI.XRTable xrMainTable;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCellItemName;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCellUom;
        private DevExpress.XtraReports.UI.XRTable xrHeaderTable;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCellItemNameTitle;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCellItemPriceTitle;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCellTotalPriceTitle;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCellUomTitle;
        private DevExpress.XtraReports.UI.XRTableRow trTitles;
        private DevExpress.XtraReports.UI.TopMarginBand TopMargin;
        private DevExpress.XtraReports.UI.DetailBand Detail;
        private DevExpress.XtraReports.UI.BottomMarginBand BottomMargin;
    }
}
