/*
 * Prints a statement's item lines using a header table and a main table. Before printing, it
 * titles the date column "Due Date" or "Inv. Date" based on ShowDueDate. When ShowShipDate is
 * false, it removes the ship-date cell from every row of both tables, so the caller must set both
 * flags first.
 */
#nullable enable

using System.ComponentModel;
using System.Drawing.Design;
using OMS.Reports.DataSources;
using OMS.Reports.DataSources.CustomerStatementsReport;
using OMS.Shared.Common.Extensions;
using OMS.Models.Shared.Enums;

namespace OMS.Reports.Customer.CustomersStatements  {
	public partial class CustomersStatementsItemsSubReport : DevExpress.XtraReports.UI.XtraReport

	{
		public bool ShowDueDate { get; set; }

		public bool ShowShipDate { get; set; }
		public CustomersStatementsItemsSubReport()
			
		{
			InitializeComponent();
		}

		protected override void OnBeforePrint(System.ComponentModel.CancelEventArgs e) {
			base.OnBeforePrint(e);
			// BeginInit and EndInit group the cell removals into one table update.
			xrHeaderTable.BeginInit();
			xrTableCellDateTitle.Text = ShowDueDate ? "Due Date" : "Inv. Date";
			foreach (var rowItem in xrHeaderTable.Rows) {
				var headerRow = rowItem as DevExpress.XtraReports.UI.XRTableRow;
				if (headerRow != null && !this.ShowShipDate) {
					headerRow.DeleteCell(this.xrTableCellShipDateTitle);
				}
			}
			xrHeaderTable.EndInit();
			xrMainTable.BeginInit(); 
			foreach (var rowItem in xrMainTable.Rows) {
				var row = rowItem as DevExpress.XtraReports.UI.XRTableRow;
				if (row != null && !this.ShowShipDate) { 
					// The data cell is removed along with its header cell so the columns still
					// line up.
					row.DeleteCell(this.xrTableCellShipDate);
				}
			}
			xrMainTable.EndInit();
		}

		private void rtDescription_BeforePrint(object sender, CancelEventArgs e) {
			var row = GetCurrentRow() as CustomerStatementItemDataSourceRow;
			if(row == null) return;
			var rich = sender as DevExpress.XtraReports.UI.XRRichText;
			var cell = rich?.Parent as DevExpress.XtraReports.UI.XRTableCell;
			// The rich text control is sized to its parent table cell so the description fills the
			// column.
			rich.Width = cell.Width;
		}

	}
}
