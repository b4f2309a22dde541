/*
 * Defines a pick list report whose header subreport is bound to the order being printed.
 */
namespace OMS.Reports.ShipOrder.ShipOrderPickList
{
    using DevExpress.XtraReports.UI;
    using OMS.Reports.DataSources;
    using OMS.Reports.DataSources.ShipOrderReport.PickList;
    using System.ComponentModel;

    public partial class ShipOrderPickListReport : XtraReport
    {
        public ShipOrderPickListReport()
        {
            this.InitializeComponent();
        }

        public bool HideItemName { get; set; }

        public bool UseCases { get; set; }

        public bool UseFreight { get; set; }

        private void DefaultHeaderLandscapeSubReport_BeforePrint(object sender, CancelEventArgs e)
        {
            // The direct casts expect a subreport hosting DefaultHeaderLandscapeSubReport and
            // throw otherwise.
            var subReport = (XRSubreport) sender;
            var subHeaderReport = (DefaultHeaderLandscapeSubReport) subReport.ReportSource;
            var shipOrder = GetCurrentRow() as BaseReportRow;

            // Wrapping the current row in a one-element array binds the header to just this order.
            subHeaderReport.DataSource = new[] {shipOrder};
        }
    }
}
