namespace OMS.Reports.WorkOrder
{
    partial class WorkOrderTicketCaseLabelReport
    {
        private void InitializeComponent()
        {
            DevExpress.XtraReports.ReportInitializer reportInitializer = new DevExpress.XtraReports.ReportInitializer(this, "OMS.Reports.WorkOrder.WorkOrderTicketCaseLabelReport.vsrepx");

            this.TopMargin = reportInitializer.GetControl<DevExpress.XtraReports.UI.TopMarginBand>("TopMargin");
            this.Detail = reportInitializer.GetControl<DevExpress.XtraReports.UI.DetailBand>("Detail");
            this.BottomMargin = reportInitializer.GetControl<DevExpress.XtraReports.UI.BottomMarginBand>("BottomMargin");
            this.tcQtyPerCaseTitle = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tcQtyPerCaseTitle");
            this.tcTicketNumberTitle = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tcTicketNumberTitle");
            this.tcQtyPerCaseValue = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tcQtyPerCaseValue");
            this.tcItemDescriptionValue = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tcItemDescriptionValue");
            this.tcTicketNumberValue = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tcTicketNumberValue");
            this.lblBarcodeNumber = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRLabel>("lblBarcodeNumber");
            this.xrBarCode = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRBarCode>("xrBarCode");
            this.tr2 = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRTableRow>("tr2");
            this.Detail.Controls.AddRange(new DevExpress.XtraReports.UI.XRControl[] { this.lblBarcodeNumber, this.xrBarCode });

            this.tcQtyPerCaseValue.BeforePrint += this.tcQtyPerCaseValue_BeforePrint;
            this.tcItemDescriptionValue.BeforePrint += this.tcItemDescriptionValue_BeforePrint;
            this.tr2.BeforePrint += this.tr2_BeforePrint;
            this.lblBarcodeNumber.BeforePrint += this.lblBarcodeNumber_BeforePrint;
            this.xrBarCode.BeforePrint += this.xrBarCode_BeforePrint;
        }

        private DevExpress.XtraReports.UI.XRTableCell tcQtyPerCaseTitle;
        private DevExpress.XtraReports.UI.XRTableCell tcTicketNumberTitle;
        private DevExpress.XtraReports.UI.XRTableCell tcQtyPerCaseValue;
        private DevExpress.XtraReports.UI.XRTableCell tcItemDescriptionValue;
        private DevExpress.XtraReports.UI.XRTableCell tcTicketNumberValue;
        private DevExpress.XtraReports.UI.XRLabel lblBarcodeNumber;
        private DevExpress.XtraReports.UI.XRBarCode xrBarCode;
        private DevExpress.XtraReports.UI.XRTableRow tr2;
        private DevExpress.XtraReports.UI.TopMarginBand TopMargin;
        private DevExpress.XtraReports.UI.DetailBand Detail;
        private DevExpress.XtraReports.UI.BottomMarginBand BottomMargin;
    }
}
