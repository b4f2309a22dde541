/*
 * Prints open balance rows, each of which can be a customer heading, a data line or a totals line.
 * The Detail handler shows only the sub-bands that match the row's flags. The first cell is
 * indented according to the row's Level.
 */
#nullable enable

using System.ComponentModel;
using System.Drawing.Design;
using OMS.Reports.DataSources;
using OMS.Shared.Common.Extensions;
using OMS.Reports.DataSources.Customer.OpenBalance;
using OMS.Models.Shared.Enums;

namespace OMS.Reports.Customer.OpenBalance {
	public partial class CustomerOpenBalanceItemsSubReport : DevExpress.XtraReports.UI.XtraReport

	{
		public CustomerOpenBalanceItemsSubReport()
		{
			InitializeComponent();
		}

		#region Event Handlers

		private void Detail_BeforePrint(object sender, CancelEventArgs e) {
			var row = GetCurrentRow() as OMS.Reports.DataSources.Customer.OpenBalance.CustomerOpenBalanceItemTransactionDataSource;
			if(row == null) return;
			// Each flag is checked separately, so a row with several flags shows several
			// sub-bands.
			if(row.IsCustomerRow) {
				sbCustomer.Visible = true;
				sbCustomer.Height = 28;
			} else {
				// A hidden band's height is set to 0 so it takes no vertical space; a shown band
				// gets 28.
				sbCustomer.Visible = false;
				sbCustomer.Height = 0;
			}
			if(row.IsDataRow) {
				sbData.Visible = true;
				sbData.Height = 28;
			} else {
				sbData.Visible = false;
				sbData.Height = 0;
			}
			if(row.IsTotalsRow) {
				sbTotals.Visible = true;
				sbTotals.Height = 28;
			} else {
				sbTotals.Visible = false;
				sbTotals.Height = 0;
			}
		}

		private void FirstCell_BeforePrint(object sender, CancelEventArgs e) {
			var row = GetCurrentRow() as OMS.Reports.DataSources.Customer.OpenBalance.CustomerOpenBalanceItemTransactionDataSource;
			if(row == null) return;
			var cell = sender as DevExpress.XtraReports.UI.XRTableCell;
			// Levels 0 and 1 both get 8 units of left padding, and level 3 gets 24; the other
			// sides are always 8.
			var leftPadding = row.Level == 0 ? 8 : row.Level * 8;
			cell.Padding = new DevExpress.XtraPrinting.PaddingInfo(leftPadding, 8, 8, 8);
		}

		#endregion

	}
}
