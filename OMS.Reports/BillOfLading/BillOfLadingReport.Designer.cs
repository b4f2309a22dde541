namespace OMS.Reports.BillOfLading
{
    partial class BillOfLadingReport
    {
        private void InitializeComponent()
        {
            DevExpress.XtraReports.ReportInitializer reportInitializer = new DevExpress.XtraReports.ReportInitializer(this, "OMS.Reports.BillOfLading.BillOfLadingReport.vsrepx");

            this.sbItemsSubReport = reportInitializer.GetControl<DevExpress.XtraReports.UI.SubBand>("sbItemsSubReport");
            this.sbPalletsSubReport = reportInitializer.GetControl<DevExpress.XtraReports.UI.SubBand>("sbPalletsSubReport");
            this.TopMargin = reportInitializer.GetControl<DevExpress.XtraReports.UI.TopMarginBand>("TopMargin");
            this.Detail = reportInitializer.GetControl<DevExpress.XtraReports.UI.DetailBand>("Detail");
            this.BottomMargin = reportInitializer.GetControl<DevExpress.XtraReports.UI.BottomMarginBand>("BottomMargin");
            this.xrOrderBarCode = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRBarCode>("xrOrderBarCode");
            this.tData1 = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRTable>("tData1");
            this.tcQtyOfPalletsTitle = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tcQtyOfPalletsTitle");
            this.tcQtyOfPalletsValue = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tcQtyOfPalletsValue");
            this.lblPickupNumber = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRLabel>("lblPickupNumber");
            this.pbLogo = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRPictureBox>("pbLogo");
            this.ShipOrderItemsSubReport = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRSubreport>("ShipOrderItemsSubReport");
            this.ShipOrderItemsSubReport.ReportSource = new global::OMS.Reports.BillOfLading.BillOfLadingItemsSubReport();
            this.BillOfLadingPalletsSubReport = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRSubreport>("BillOfLadingPalletsSubReport");
            this.BillOfLadingPalletsSubReport.ReportSource = new global::OMS.Reports.BillOfLading.BillOfLadingPalletsSubReport();
            this.Detail.Controls.AddRange(new DevExpress.XtraReports.UI.XRControl[] { this.xrOrderBarCode, this.tData1, this.lblPickupNumber, this.pbLogo, this.ShipOrderItemsSubReport, this.BillOfLadingPalletsSubReport });

            this.pbLogo.BeforePrint += this.pbLogo_BeforePrint;
            this.ShipOrderItemsSubReport.BeforePrint += this.ShipOrderItemsSubReport_BeforePrint;
            this.BillOfLadingPalletsSubReport.BeforePrint += this.BillOfLadingPalletsSubReport_BeforePrint;
        }

        private DevExpress.XtraReports.UI.XRBarCode xrOrderBarCode;
        private DevExpress.XtraReports.UI.XRTable tData1;
        private DevExpress.XtraReports.UI.XRTableCell tcQtyOfPalletsTitle;
        private DevExpress.XtraReports.UI.XRTableCell tcQtyOfPalletsValue;
        private DevExpress.XtraReports.UI.XRLabel lblPickupNumber;
        private DevExpress.XtraReports.UI.SubBand sbItemsSubReport;
        private DevExpress.XtraReports.UI.SubBand sbPalletsSubReport;
        private DevExpress.XtraReports.UI.XRPictureBox pbLogo;
        private DevExpress.XtraReports.UI.XRSubreport ShipOrderItemsSubReport;
        private DevExpress.XtraReports.UI.XRSubreport BillOfLadingPalletsSubReport;
        private DevExpress.XtraReports.UI.TopMarginBand TopMargin;
        private DevExpress.XtraReports.UI.DetailBand Detail;
        private DevExpress.XtraReports.UI.BottomMarginBand BottomMargin;
    }
}
