namespace OMS.Reports.TransferOrder
{
    partial class TransferOrderReceiptItemsSubReport
    {
        private void InitializeComponent()
        {
            DevExpress.XtraReports.ReportInitializer reportInitializer = new DevExpress.XtraReports.ReportInitializer(this, "OMS.Reports.TransferOrder.TransferOrderReceiptItemsSubReport.vsrepx");

            this.TopMargin = reportInitializer.GetControl<DevExpress.XtraReports.UI.TopMarginBand>("TopMargin");
            this.Detail = reportInitializer.GetControl<DevExpress.XtraReports.UI.DetailBand>("Detail");
            this.BottomMargin = reportInitializer.GetControl<DevExpress.XtraReports.UI.BottomMarginBand>("BottomMargin");
            this.lblDiscountInfo = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRLabel>("lblDiscountInfo");
            this.xrMainTable = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRTable>("xrMainTable");
            this.tItemsHeader = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRTable>("tItemsHeader");
            this.tcQtyTitle = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tcQtyTitle");
            this.Detail.Controls.AddRange(new DevExpress.XtraReports.UI.XRControl[] { this.lblDiscountInfo, this.xrMainTable, this.tItemsHeader });
        }

        private DevExpress.XtraReports.UI.XRLabel lblDiscountInfo;
        private DevExpress.XtraReports.UI.XRTable xrMainTable;
        private DevExpress.XtraReports.UI.XRTable tItemsHeader;
        private DevExpress.XtraReports.UI.XRTableCell tcQtyTitle;
        private DevExpress.XtraReports.UI.TopMarginBand TopMargin;
        private DevExpress.XtraReports.UI.DetailBand Detail;
        private DevExpress.XtraReports.UI.BottomMarginBand BottomMargin;
    }
}
