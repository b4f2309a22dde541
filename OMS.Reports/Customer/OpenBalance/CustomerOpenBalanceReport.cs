/*
 * Prints the customer open balance report, giving each customer row's child transactions to a
 * nested items subreport.
 */
#nullable enable
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Drawing.Design;
using OMS.Reports.DataSources;
using OMS.Shared.Common.Extensions;
using OMS.Reports.DataSources.Customer.OpenBalance;
using OMS.Models.Shared.Enums;

namespace OMS.Reports.Customer.OpenBalance {
	public partial class CustomerOpenBalanceReport : DevExpress.XtraReports.UI.XtraReport

	{
		public CustomerOpenBalanceReport()
		{
			InitializeComponent();
		}

		#region Event Handlers

		private void ItemsSubReport_BeforePrint(object sender, CancelEventArgs e) {
			var row = GetCurrentRow() as OMS.Reports.DataSources.Customer.OpenBalance.CustomerOpenBalanceDataSource;
			var subReport = (CustomerOpenBalanceItemsSubReport)((DevExpress.XtraReports.UI.XRSubreport)sender).ReportSource;
			// If the current row is not an open balance row or has no ChildRows, the subreport
			// receives an empty list instead.
			var items = row?.ChildRows?.ToList() ?? new List<CustomerOpenBalanceItemTransactionDataSource>();
			subReport.DataSource = items;
		}

		#endregion
	}
}
