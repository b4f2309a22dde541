/*
 * Prints a report whose layout comes from an embedded .vsrepx definition. The constructor binds
 * the named controls to fields and attaches an items subreport and a header subreport. The
 * header's before-print handler hands the header the report's current row.
 */
using System.ComponentModel;
using DevExpress.Data.Filtering;
using DevExpress.XtraPrinting;
using DevExpress.XtraReports;
using DevExpress.XtraReports.UI;
using OMS.Reports.DataSources;
using OMS.Reports.DataSources.Movements;

namespace OMS.Reports.Movement
{
	public class MovementsHistoryReport : XtraReport
	{
		private TopMarginBand TopMargin;
		private BottomMarginBand BottomMargin;
		private DetailBand Detail;
		private PageFooterBand PageFooter;
		private XRSubreport InventoryCountSubReport;
		private XRLine line1;
		private XRLabel label1;
		private XRPageInfo lblPageInfo;
		private XRSubreport srHeader;

		public MovementsHistoryReport()
		{
			InitializeComponent();
		}

		private void DefaultHeaderSubReport_BeforePrint(object sender, CancelEventArgs e)
		{

			DefaultHeaderSubReport srHeader = (DefaultHeaderSubReport)((XRSubreport)sender).ReportSource;
			BaseReportRow filter = GetCurrentRow() as BaseReportRow;
			// The header gets a one-element array holding the current row. If that row is not a
			// BaseReportRow, the single element is null.
			srHeader.DataSource = new[] { filter };

		}

		private void InitializeComponent()
		{
			ReportInitializer initializer = new ReportInitializer(this, "OMS.Reports.Movement.MovementsHistoryReport.vsrepx");
			TopMargin = initializer.GetControl<TopMarginBand>("TopMargin");
			BottomMargin = initializer.GetControl<BottomMarginBand>("BottomMargin");
			Detail = initializer.GetControl<DetailBand>("Detail");
			PageFooter = initializer.GetControl<PageFooterBand>("PageFooter");
			InventoryCountSubReport = initializer.GetControl<XRSubreport>("InventoryCountSubReport");
			InventoryCountSubReport.ReportSource = new MovementsHistoryItemsSubReport();
			line1 = initializer.GetControl<XRLine>("line1");
			label1 = initializer.GetControl<XRLabel>("label1");
			lblPageInfo = initializer.GetControl<XRPageInfo>("lblPageInfo");
			srHeader = initializer.GetControl<XRSubreport>("srHeader");
			srHeader.ReportSource = new DefaultHeaderSubReport();
		}
	}
}
