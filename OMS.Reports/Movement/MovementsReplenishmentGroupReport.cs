/*
 * Prints a landscape report of replenishment groups. Each detail row's items are handed to an
 * items subreport together with that row's column-visibility flags. A landscape header subreport
 * receives the current row as its one-row data source.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using DevExpress.Data.Filtering;
using DevExpress.XtraPrinting;
using DevExpress.XtraReports;
using DevExpress.XtraReports.UI;
using OMS.Reports.DataSources;
using OMS.Reports.DataSources.Movements;
using OMS.Reports.Movement;

namespace OMS.Reports.Movement
{
	public class MovementsReplenishmentGroupReport : XtraReport
	{
		private TopMarginBand TopMargin;
		private BottomMarginBand BottomMargin;
		private DetailBand Detail;
		private PageFooterBand PageFooter;
		private XRSubreport ItemsSubReport;
		private XRLabel label1;
		private XRLabel label2;
		private XRLine line1;
		private XRSubreport srHeader;
		private XRPageInfo lblPageInfo;

		public MovementsReplenishmentGroupReport()
		{
			InitializeComponent();
		}

		private void srHeader_BeforePrint(object sender, CancelEventArgs e)
		{
			DefaultHeaderLandscapeSubReport srHeader = (DefaultHeaderLandscapeSubReport)((XRSubreport)sender).ReportSource;
			var filter = GetCurrentRow() as BaseReportRow;
			srHeader.DataSource = new[] { filter };
		}

		/// <summary>
		/// Runs before the items subreport prints, so the flags it copies are in place when that
		/// subreport's OnBeforePrint deletes cells.
		/// </summary>
		private void ItemsSubReport_BeforePrint(object sender, CancelEventArgs e)
		{
			var itemsSubReport = (MovementsReplenishmentGroupItemsSubReport)((XRSubreport)sender).ReportSource;
			var dataSourceRow = GetCurrentRow() as MovementsReplenishmentDataSourceRow;
			// A current row that is not a MovementsReplenishmentDataSourceRow, or one with null
			// Items, yields an empty list instead of null.
			var items = dataSourceRow?.Items?.ToList() ?? new List<MovementsReplenishmentDataSourceItemRow>();
			// Comparing with true turns a null row into false. With no row, every flag is false,
			// so every column is removed, including the shared name column.
			itemsSubReport.ShowNameColumn = dataSourceRow?.ShowNameColumn == true;
			itemsSubReport.ShowDescriptionColumn = dataSourceRow?.ShowDescriptionColumn == true;
			itemsSubReport.ShowStoreFromColumn = dataSourceRow?.ShowStoreFromColumn == true;
			itemsSubReport.ShowFromLocation = dataSourceRow?.ShowFromLocation == true;
			itemsSubReport.ShowQtyOnFromLocation = dataSourceRow?.ShowQtyOnFromLocation == true;
			itemsSubReport.ShowToLocation = dataSourceRow?.ShowToLocation == true;
			itemsSubReport.ShowQtyOnToLocation = dataSourceRow?.ShowQtyOnToLocation == true;
			itemsSubReport.ShowStoreToColumn = dataSourceRow?.ShowStoreToColumn == true;
			itemsSubReport.ShowMoveQty = dataSourceRow?.ShowMoveQty == true;
			// The items are copied into a list with ToList before being assigned, so the subreport
			// always receives a List.
			itemsSubReport.DataSource = items;
		}

		private void InitializeComponent()
		{
			ReportInitializer initializer = new ReportInitializer(this, "OMS.Reports.Movement.MovementsReplenishmentGroupReport.vsrepx");
			TopMargin = initializer.GetControl<TopMarginBand>("TopMargin");
			BottomMargin = initializer.GetControl<BottomMarginBand>("BottomMargin");
			Detail = initializer.GetControl<DetailBand>("Detail");
			PageFooter = initializer.GetControl<PageFooterBand>("PageFooter");
			ItemsSubReport = initializer.GetControl<XRSubreport>("ItemsSubReport");
			ItemsSubReport.ReportSource = new MovementsReplenishmentGroupItemsSubReport();
			label1 = initializer.GetControl<XRLabel>("label1");
			label2 = initializer.GetControl<XRLabel>("label2");
			line1 = initializer.GetControl<XRLine>("line1");
			srHeader = initializer.GetControl<XRSubreport>("srHeader");
			srHeader.ReportSource = new DefaultHeaderLandscapeSubReport();
			lblPageInfo = initializer.GetControl<XRPageInfo>("lblPageInfo");
		}
	}
}
