namespace OMS.Reports.WorkOrder
{
    partial class WorkOrderTicketLabelReport
    {
        private void InitializeComponent()
        {
            DevExpress.XtraReports.ReportInitializer reportInitializer = new DevExpress.XtraReports.ReportInitializer(this, "OMS.Reports.WorkOrder.WorkOrderTicketLabelReport.vsrepx");

            this.TopMargin = reportInitializer.GetControl<DevExpress.XtraReports.UI.TopMarginBand>("TopMargin");
            this.Detail = reportInitializer.GetControl<DevExpress.XtraReports.UI.DetailBand>("Detail");
            this.BottomMargin = reportInitializer.GetControl<DevExpress.XtraReports.UI.BottomMarginBand>("BottomMargin");
            this.lblNotes = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRLabel>("lblNotes");
            this.lblLots = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRLabel>("lblLots");
            this.tcItemDescriptionValue = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tcItemDescriptionValue");
            this.Detail.Controls.AddRange(new DevExpress.XtraReports.UI.XRControl[] { this.lblNotes, this.lblLots });

            this.tcItemDescriptionValue.BeforePrint += this.tcItemDescriptionValue_BeforePrint;
            this.lblNotes.BeforePrint += this.lblNotes_BeforePrint;
            this.lblLots.BeforePrint += this.lblLots_BeforePrint;
        }

        private DevExpress.XtraReports.UI.XRLabel lblNotes;
        private DevExpress.XtraReports.UI.XRLabel lblLots;
        private DevExpress.XtraReports.UI.XRTableCell tcItemDescriptionValue;
        private DevExpress.XtraReports.UI.TopMarginBand TopMargin;
        private DevExpress.XtraReports.UI.DetailBand Detail;
        private DevExpress.XtraReports.UI.BottomMarginBand BottomMargin;
    }
}
