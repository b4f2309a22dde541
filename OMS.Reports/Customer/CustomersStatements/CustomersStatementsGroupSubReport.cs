/*
 * Prints one group of customer statement rows: it indents the customer name by the group's report
 * level and fills a nested items subreport with the group's items. ShowDueDate and ShowShipDate
 * are passed to that subreport each time it prints. ShowSummaryWarning decides whether the summary
 * warning row shows, so all three flags should be set before printing.
 */
#nullable enable
using System.Collections.Generic;
using System.Linq;

using System.ComponentModel;
using System.Drawing.Design;
using OMS.Reports.DataSources;
using OMS.Reports.DataSources.CustomerStatementsReport;
using OMS.Shared.Common.Extensions;
using OMS.Models.Shared.Enums;
using OMS.Reports.Core.Extensions;

namespace OMS.Reports.Customer.CustomersStatements {
	public partial class CustomersStatementsGroupSubReport : DevExpress.XtraReports.UI.XtraReport

	{
		public bool ShowDueDate { get; set; }

		public bool ShowShipDate { get; set; }

		public bool ShowSummaryWarning { get; set; }
		public CustomersStatementsGroupSubReport()
			
		{
			InitializeComponent();
		}

		protected override void OnBeforePrint(System.ComponentModel.CancelEventArgs e) {
			base.OnBeforePrint(e);
			// The hide flag is the inverse of ShowSummaryWarning, so the warning row is hidden
			// when the flag is false.
			OMS.Reports.Core.Extensions.HideOrderControlsMethods.TryHideControls(!ShowSummaryWarning, trSummaryWarming);
		}

		#region Event Handlers

		private void CustomersStatementsItemsSubReport_BeforePrint(object sender, CancelEventArgs e) {
			var row = GetCurrentRow() as CustomerStatementItemsGroupDataSourceRow;
			var subReport = (CustomersStatementsItemsSubReport)((DevExpress.XtraReports.UI.XRSubreport)sender).ReportSource;
			// The flags are copied before the subreport prints because its own OnBeforePrint reads
			// them to lay out its date and ship-date columns.
			subReport.ShowDueDate = ShowDueDate;
			subReport.ShowShipDate = ShowShipDate;
			// A missing group row or a null Items collection gives an empty list, so the subreport
			// always receives a list.
			var items = row?.Items?.ToList() ?? new List<CustomerStatementItemDataSourceRow>();
			subReport.DataSource = items;
		}

		private void lblCustomerName_BeforePrint(object sender, CancelEventArgs e) {
			var row = GetCurrentRow() as CustomerStatementItemsGroupDataSourceRow;
			var label = sender as DevExpress.XtraReports.UI.XRLabel;
			if(row == null || label == null) return;
			// Each level adds 8 units of left padding, so level 0 gives 0 and level 2 gives 16.
			var leftPadding = row.CustomerReportLevel == 0 ? 0 : row.CustomerReportLevel * 8;
			label.Padding = new DevExpress.XtraPrinting.PaddingInfo(leftPadding, 0, 0, 0);
		}

		#endregion


	}
}
