/*
 * Prints item expiration dates with a page header, title, page info and two nested reports: a
 * shared DefaultHeaderSubReport and the ExpirationDateItemsSubReport item table. Both nested
 * instances are created once in InitializeComponent. Each has a BeforePrint handler that reads the
 * parent's current row with GetCurrentRow and rebinds the child to it before it prints.
 */
using OMS.Reports.DataSources.ExpirationDateReport;
using System.ComponentModel;
using DevExpress.XtraReports.UI;
using System.Collections.Generic;
using System.Linq;
using DevExpress.DataAccess.ObjectBinding;
using OMS.Reports.DataSources;

namespace OMS.Reports.ExpirationDate
{
    /// <summary>
    /// Report for item expiration dates
    /// </summary>
    public class ExpirationDateReport : DevExpress.XtraReports.UI.XtraReport
    {
        private TopMarginBand TopMargin;
        private BottomMarginBand BottomMargin;
        private DetailBand Detail;
        private PageHeaderBand PageHeader;
        private PageFooterBand PageFooter;
        private XRSubreport ItemsSubReport;
        private XRLabel lblTitle;
        private XRLine xrLine1;
        private XRSubreport srHeader;
        private XRPageInfo lblPageInfo;
        private ObjectDataSource objectDataSource1;
        /// <summary>
        /// Report constructor
        /// </summary>
        public ExpirationDateReport()
        {
            InitializeComponent();
            this.objectDataSource1.DataSource = typeof(ExpirationDateDataSourceRow);
        }

        private void DefaultHeaderSubReport_BeforePrint(object sender, CancelEventArgs e)
        {
            var subReport = (DefaultHeaderSubReport)((XRSubreport)sender).ReportSource;
            var dataSource = GetCurrentRow() as BaseReportRow;
            // The header report is bound to a one-element array so it prints only the current row.
            // If that row is not a BaseReportRow, the single element is null.
            subReport.DataSource = new BaseReportRow[] { dataSource };
        }

        private void ItemsSubReport_BeforePrint(object sender, CancelEventArgs e)
        {
            var subReport = (ExpirationDateItemsSubReport)((XRSubreport)sender).ReportSource;
            var dataSource = GetCurrentRow() as ExpirationDateDataSourceRow;
            // Falls back to an empty list when the row or its Items is null, so the items table
            // prints no rows.
            subReport.DataSource = dataSource?.Items?.ToList() ?? new List<ExpirationDateDataSourceItemRow>();
        }

        #region Visual Studio Designer
        private void InitializeComponent()
        {
            var resources = new DevExpress.XtraReports.ReportInitializer(this, $"{typeof(ExpirationDateReport).Namespace}.{nameof(ExpirationDateReport)}.vsrepx");
            TopMargin = resources.GetControl<DevExpress.XtraReports.UI.TopMarginBand>("TopMargin");
            BottomMargin = resources.GetControl<DevExpress.XtraReports.UI.BottomMarginBand>("BottomMargin");
            Detail = resources.GetControl<DevExpress.XtraReports.UI.DetailBand>("Detail");
            PageHeader = resources.GetControl<DevExpress.XtraReports.UI.PageHeaderBand>("PageHeader");
            PageFooter = resources.GetControl<DevExpress.XtraReports.UI.PageFooterBand>("PageFooter");
            ItemsSubReport = resources.GetControl<DevExpress.XtraReports.UI.XRSubreport>("ItemsSubReport");
            ItemsSubReport.ReportSource = new ExpirationDateItemsSubReport();
            lblTitle = resources.GetControl<DevExpress.XtraReports.UI.XRLabel>("lblTitle");
            xrLine1 = resources.GetControl<DevExpress.XtraReports.UI.XRLine>("xrLine1");
            srHeader = resources.GetControl<DevExpress.XtraReports.UI.XRSubreport>("srHeader");
            srHeader.ReportSource = new DefaultHeaderSubReport();
            lblPageInfo = resources.GetControl<DevExpress.XtraReports.UI.XRPageInfo>("lblPageInfo");
            objectDataSource1 = resources.GetDataSource<ObjectDataSource>("objectDataSource1");
        }
        #endregion
    }
}
