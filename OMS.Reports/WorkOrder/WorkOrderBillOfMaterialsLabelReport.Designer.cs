namespace OMS.Reports.WorkOrder
{
    partial class WorkOrderBillOfMaterialsLabelReport
    {
        private void InitializeComponent()
        {
            DevExpress.XtraReports.ReportInitializer reportInitializer = new DevExpress.XtraReports.ReportInitializer(this, "OMS.Reports.WorkOrder.WorkOrderBillOfMaterialsLabelReport.vsrepx");

            this.TopMargin = reportInitializer.GetControl<DevExpress.XtraReports.UI.TopMarginBand>("TopMargin");
            this.Detail = reportInitializer.GetControl<DevExpress.XtraReports.UI.DetailBand>("Detail");
            this.BottomMargin = reportInitializer.GetControl<DevExpress.XtraReports.UI.BottomMarginBand>("BottomMargin");
            this.tData = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRTable>("tData");
            this.tcNotesTitle = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tcNotesTitle");
            this.tcNotesValue = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tcNotesValue");
            this.tcLotsTitle = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tcLotsTitle");
            this.tcLotsValue = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tcLotsValue");
            this.ItemsSubReport = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRSubreport>("ItemsSubReport");
            this.ItemsSubReport.ReportSource = new global::OMS.Reports.WorkOrder.WorkOrderBillOfMaterialsLabelItemsSubReport();
            this.trLotsAndNotesTitle = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRTableRow>("trLotsAndNotesTitle");
            this.trLotsAndNotesValue = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRTableRow>("trLotsAndNotesValue");
            this.trTitle = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRTableRow>("trTitle");
            this.trValue = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRTableRow>("trValue");
            this.trItemValue = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRTableRow>("trItemValue");
            this.tcNotes = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tcNotes");
            this.tcLots = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tcLots");
            this.Detail.Controls.AddRange(new DevExpress.XtraReports.UI.XRControl[] { this.tData, this.ItemsSubReport });

            this.ItemsSubReport.BeforePrint += this.ItemsSubReport_BeforePrint;
            this.trTitle.BeforePrint += this.trTitle_BeforePrint;
            this.trValue.BeforePrint += this.trValue_BeforePrint;
            this.trItemValue.BeforePrint += this.trItemValue_BeforePrint;
            this.tcNotes.BeforePrint += this.tcNotes_BeforePrint;
            this.tcLots.BeforePrint += this.tcLots_BeforePrint;
        }

        private DevExpress.XtraReports.UI.XRTable tData;
        private DevExpress.XtraReports.UI.XRTableCell tcNotesTitle;
        private DevExpress.XtraReports.UI.XRTableCell tcNotesValue;
        private DevExpress.XtraReports.UI.XRTableCell tcLotsTitle;
        private DevExpress.XtraReports.UI.XRTableCell tcLotsValue;
        private DevExpress.XtraReports.UI.XRSubreport ItemsSubReport;
        private DevExpress.XtraReports.UI.XRTableRow trLotsAndNotesTitle;
        private DevExpress.XtraReports.UI.XRTableRow trLotsAndNotesValue;
        private DevExpress.XtraReports.UI.XRTableRow trTitle;
        private DevExpress.XtraReports.UI.XRTableRow trValue;
        private DevExpress.XtraReports.UI.XRTableRow trItemValue;
        private DevExpress.XtraReports.UI.XRTableCell tcNotes;
        private DevExpress.XtraReports.UI.XRTableCell tcLots;
        private DevExpress.XtraReports.UI.TopMarginBand TopMargin;
        private DevExpress.XtraReports.UI.DetailBand Detail;
        private DevExpress.XtraReports.UI.BottomMarginBand BottomMargin;
    }
}
