/*
 * Builds the parent pick-list report from its embedded layout and plugs in two sub-reports: a new
 * items sub-report in ShipOrderVendorPickUpSubReport and a DefaultHeaderSubReport in srHeader.
 * Before the header sub-report prints, its data source is set to the parent's current row.
 */
using OMS.Reports.DataSources;
using OMS.Reports.DataSources.ShipOrderReport;
using System.ComponentModel;

namespace OMS.Reports.ShipOrder.ShipOrderVendorPickUp
{
    /// <summary>
    /// Parent report for pick lists. 
    /// The item rows are printed by a sub-report placed in SubBand1.
    /// </summary>
    public class ShipOrderVendorPickUpReport : DevExpress.XtraReports.UI.XtraReport
    {
        private DevExpress.XtraReports.UI.TopMarginBand TopMargin;
        private DevExpress.XtraReports.UI.BottomMarginBand BottomMargin;
        private DevExpress.XtraReports.UI.DetailBand Detail;
        private DevExpress.XtraReports.UI.PageHeaderBand PageHeader;
        private DevExpress.XtraReports.UI.PageFooterBand PageFooter;
        private DevExpress.XtraReports.UI.XRLabel lblPackingSlipNumber;
        private DevExpress.XtraReports.UI.SubBand SubBand1;
        private DevExpress.XtraReports.UI.XRSubreport ShipOrderVendorPickUpSubReport;
        private DevExpress.XtraReports.UI.XRLine line1;
        private DevExpress.XtraReports.UI.XRPageInfo xrPageInfo1;
        private DevExpress.XtraReports.UI.XRSubreport srHeader;

        public bool HideCases { get; set; }

        public ShipOrderVendorPickUpReport()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Works only for a subreport control whose source is a DefaultHeaderSubReport, such as
        /// srHeader. The current row, cast with as, is wrapped in a one-element array, so a row
        /// that is not a BaseReportRow yields an array holding null.
        /// </summary>
        private void DefaultHeaderSubReport_BeforePrint(object? sender, CancelEventArgs e)
        {
            var subreport = (DefaultHeaderSubReport)((DevExpress.XtraReports.UI.XRSubreport)sender!).ReportSource;
            var row = GetCurrentRow() as BaseReportRow;
            subreport.DataSource = new[] { row };
        }

        /// <summary>
        /// The items sub-report is created here with default flags and no FormBuilderFields, so
        /// those must be set on that instance before the report prints.
        /// </summary>
        private void InitializeComponent()
        {
            var initializer = new DevExpress.XtraReports.ReportInitializer(this, "OMS.Reports.ShipOrder.ShipOrderVendorPickUp.ShipOrderVendorPickUpReport.vsrepx");
            TopMargin = initializer.GetControl<DevExpress.XtraReports.UI.TopMarginBand>("TopMargin");
            BottomMargin = initializer.GetControl<DevExpress.XtraReports.UI.BottomMarginBand>("BottomMargin");
            Detail = initializer.GetControl<DevExpress.XtraReports.UI.DetailBand>("Detail");
            PageHeader = initializer.GetControl<DevExpress.XtraReports.UI.PageHeaderBand>("PageHeader");
            PageFooter = initializer.GetControl<DevExpress.XtraReports.UI.PageFooterBand>("PageFooter");
            lblPackingSlipNumber = initializer.GetControl<DevExpress.XtraReports.UI.XRLabel>("lblPackingSlipNumber");
            SubBand1 = initializer.GetControl<DevExpress.XtraReports.UI.SubBand>("SubBand1");
            ShipOrderVendorPickUpSubReport = initializer.GetControl<DevExpress.XtraReports.UI.XRSubreport>("ShipOrderVendorPickUpSubReport");
            ShipOrderVendorPickUpSubReport.ReportSource = new ShipOrderVendorPickUpItemsSubReport();
            line1 = initializer.GetControl<DevExpress.XtraReports.UI.XRLine>("line1");
            xrPageInfo1 = initializer.GetControl<DevExpress.XtraReports.UI.XRPageInfo>("xrPageInfo1");
            srHeader = initializer.GetControl<DevExpress.XtraReports.UI.XRSubreport>("srHeader");
            srHeader.ReportSource = new DefaultHeaderSubReport();
        }
    }
}
