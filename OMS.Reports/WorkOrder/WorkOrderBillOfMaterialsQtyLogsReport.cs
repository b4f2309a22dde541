/*
 * Defines a DevExpress report whose layout and controls are loaded by name from an embedded layout
 * resource, with a header subreport, an items subreport and an object data source typed to
 * work-order bill-of-materials quantity-log rows. While the report prints, the header subreport is
 * rebound to whichever row the master report is on.
 */
namespace OMS.Reports.WorkOrder
{
    public class WorkOrderBillOfMaterialsQtyLogsReport : DevExpress.XtraReports.UI.XtraReport
    {
        private DevExpress.XtraReports.UI.TopMarginBand TopMargin;
        private DevExpress.XtraReports.UI.DetailBand Detail;
        private DevExpress.XtraReports.UI.BottomMarginBand BottomMargin;
        private DevExpress.XtraReports.UI.PageFooterBand PageFooter;
        private DevExpress.XtraReports.UI.XRSubreport srHeader;
        private DevExpress.XtraReports.UI.XRSubreport WorkOrderBillOfMaterialsQtyLogsItemsSubReport;
        private DevExpress.XtraReports.UI.XRLine line1;
        private DevExpress.XtraReports.UI.XRLabel label1;
        private DevExpress.XtraReports.UI.XRPageInfo lblPageInfo;
        private DevExpress.DataAccess.ObjectBinding.ObjectDataSource objectDataSource1;

        public WorkOrderBillOfMaterialsQtyLogsReport()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Wraps the master's current row in a one-element array so the header subreport prints
        /// that row alone; a row that is not a BaseReportRow becomes a single null entry.
        /// </summary>
        private void DefaultHeaderSubReport_BeforePrint(object sender, System.ComponentModel.CancelEventArgs e)
        {
            var report = (DefaultHeaderSubReport)((DevExpress.XtraReports.UI.XRSubreport)sender).ReportSource;
            var currentRow = (GetCurrentRow() as DataSources.BaseReportRow);
            report.DataSource = new DataSources.BaseReportRow[] { currentRow };
        }

        /// <summary>
        /// Each name passed to GetControl or GetDataSource must match a control or data source in
        /// the layout resource.
        /// </summary>
        private void InitializeComponent()
        {
            var resources = new DevExpress.XtraReports.ReportInitializer(this, "OMS.Reports.WorkOrder.WorkOrderBillOfMaterialsQtyLogsReport.vsrepx");
            TopMargin = resources.GetControl<DevExpress.XtraReports.UI.TopMarginBand>("TopMargin");
            BottomMargin = resources.GetControl<DevExpress.XtraReports.UI.BottomMarginBand>("BottomMargin");
            Detail = resources.GetControl<DevExpress.XtraReports.UI.DetailBand>("Detail");
            PageFooter = resources.GetControl<DevExpress.XtraReports.UI.PageFooterBand>("PageFooter");
            srHeader = resources.GetControl<DevExpress.XtraReports.UI.XRSubreport>("srHeader");
            srHeader.ReportSource = new DefaultHeaderSubReport();
            this.WorkOrderBillOfMaterialsQtyLogsItemsSubReport = resources.GetControl<DevExpress.XtraReports.UI.XRSubreport>("WorkOrderBillOfMaterialsQtyLogsItemsSubReport");
            this.WorkOrderBillOfMaterialsQtyLogsItemsSubReport.ReportSource = new OMS.Reports.WorkOrder.WorkOrderBillOfMaterialsQtyLogsItemsSubReport();
            line1 = resources.GetControl<DevExpress.XtraReports.UI.XRLine>("line1");
            label1 = resources.GetControl<DevExpress.XtraReports.UI.XRLabel>("label1");
            lblPageInfo = resources.GetControl<DevExpress.XtraReports.UI.XRPageInfo>("lblPageInfo");
            objectDataSource1 = resources.GetDataSource<DevExpress.DataAccess.ObjectBinding.ObjectDataSource>("objectDataSource1");
            objectDataSource1.DataSource = typeof(OMS.Reports.DataSources.Workorder.WorkOrderBillOfMaterialsQtyLogsDataSourceRow);
        }

    }
}
