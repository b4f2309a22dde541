namespace OMS.Reports.WorkOrder
{
    partial class WorkOrderBillOfMaterialsLabelItemsSubReport
    {
        private void InitializeComponent()
        {
            DevExpress.XtraReports.ReportInitializer reportInitializer = new DevExpress.XtraReports.ReportInitializer(this, "OMS.Reports.WorkOrder.WorkOrderBillOfMaterialsLabelItemsSubReport.vsrepx");

            this.TopMargin = reportInitializer.GetControl<DevExpress.XtraReports.UI.TopMarginBand>("TopMargin");
            this.Detail = reportInitializer.GetControl<DevExpress.XtraReports.UI.DetailBand>("Detail");
            this.BottomMargin = reportInitializer.GetControl<DevExpress.XtraReports.UI.BottomMarginBand>("BottomMargin");
            this.trBomHeader = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRTableRow>("trBomHeader");
            this.trItem = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRTableRow>("trItem");
            this.tcItemDescription = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tcItemDescription");

            this.trBomHeader.BeforePrint += this.trBomHeader_BeforePrint;
            this.trItem.BeforePrint += this.trItem_BeforePrint;
            this.tcItemDescription.BeforePrint += this.tcItemDescription_BeforePrint;
        }

        private DevExpress.XtraReports.UI.XRTableRow trBomHeader;
        private DevExpress.XtraReports.UI.XRTableRow trItem;
        private DevExpress.XtraReports.UI.XRTableCell tcItemDescription;
        private DevExpress.XtraReports.UI.TopMarginBand TopMargin;
        private DevExpress.XtraReports.UI.DetailBand Detail;
        private DevExpress.XtraReports.UI.BottomMarginBand BottomMargin;
    }
}
