/*
 * Prints one block of sales dashboard rows as a subreport whose columns are shaped at print time
 * by its public options. OnBeforePrint writes the header texts and chooses how the name column is
 * bound. It also removes the pieces, percent and cost columns from both the header and value
 * tables to match ShowPieces, HidePercent and ShowCost. Per-row BeforePrint handlers then print
 * each item as either a detail line or a total line, and stripe the value rows.
 */
using DevExpress.DataAccess.Sql;
using DevExpress.XtraReports.UI;
using OMS.Models.Shared.Dashboard.BlockModels;
using OMS.Reports.DataSources.Dashboard;
using System.Drawing;

namespace OMS.Reports.Dashboard
{
    public partial class SalesDashboardItemsSubReport : XtraReport
    {
        public SalesDashboardItemsSubReport()
        {
            InitializeComponent();
        }

        /// <summary>
        /// These options are read in OnBeforePrint, so the caller has to set them before the report
        /// prints.
        /// </summary>
        public string NameTitle { get; set; }
        public string GroupTitle { get; set; }
        public bool ShowCost { get; set; }
        public bool HidePercent { get; set; }
        public bool DisplayAsPayment { get; set; }
        public bool DisplayNameAsDate { get; set; }
        public bool ShowPieces { get; set; }
        public string PiecesName { get; set; }

        /// <summary>
        /// Stripe toggle carried over between successive trValues prints. It starts false, so the
        /// first printed row is transparent and the second gets the dark color.
        /// </summary>
        private bool _isAltRow;

		protected override void OnBeforePrint(System.ComponentModel.CancelEventArgs e)
		{
			base.OnBeforePrint(e);

			//Header
			tHeader.BeginInit();

			tcHeaderGroupTitle.Text = GroupTitle;

			tHeader.EndInit();

			tHeaderInner.BeginInit();

			tcHeaderInnerName.Text = NameTitle;
            // Only the header label depends on DisplayAsPayment.
            tcHeaderInnerTotalSales.Text = this.DisplayAsPayment ? "Total Payments" : "Total Sales";
            tcHeaderInnerPieces.Text = PiecesName;

			//Hide expenses
			foreach (var item in tHeaderInner.Rows)
			{
				var row = item as XRTableRow;

                if (row != null)
				{
                    // Header cells are removed under the same conditions as the matching value
                    // cells below, which keeps the columns aligned. Cost and net percent are
                    // always removed together.
                    if (!ShowPieces)
                    {
                        row.DeleteCell(tcHeaderInnerPieces);
                    }

                    if (HidePercent)
                    {
                        row.DeleteCell(tcHeaderInnerPercent);
                    }

                    if (!ShowCost)
                    {
                        row.DeleteCell(tcHeaderInnerCost);
                        row.DeleteCell(tcHeaderInnerNetPercent);
					}
				}
			}
			tHeaderInner.EndInit();

			//Values
			tValuesInner.BeginInit();


            // The name column shows either the row's Date, formatted as two-digit
            // month/day/four-digit year, or its Name field.
            if (this.DisplayNameAsDate)
            {
                tcValuesInnerName.ExpressionBindings.AddRange(new[] { new ExpressionBinding("BeforePrint", "Text", "FormatString('{0:MM/dd/yyyy}', [Date])") });
            }
            else
            {
                tcValuesInnerName.ExpressionBindings.AddRange(new[] { new ExpressionBinding("BeforePrint", "Text", "[Name]") });
            }

            //Hide expenses
            foreach (var item in tValuesInner.Rows)
            {
                var row = item as XRTableRow;

                if (row != null)
                {

                    // Every row of the inner value table is given both the detail cell and the
                    // total cell to delete, so one pass covers the detail row and the total row.
                    if (!ShowPieces)
                    {
                        row.DeleteCell(tcValuesInnerPieces);
                        row.DeleteCell(tcValuesInnerTotalPieces);
                    }

                    if (HidePercent)
                    {
                        row.DeleteCell(tcValuesInnerPercent);
                        row.DeleteCell(tcValuesInnerTotalPercent);
                    }

                    if (!ShowCost)
                    {
                        row.DeleteCell(tcValuesInnerCost);
                        row.DeleteCell(tcValuesInnerNerPercent);

                        row.DeleteCell(tcValuesInnerTotalCost);
                        row.DeleteCell(tcValuesInnerTotalNerPercent);
                    }
                }
            }


			tValuesInner.EndInit();
		}

        private void trValuesInner_BeforePrint(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // If the current row is not a SalesDashboardDataSourceItemRow, the row's visibility is
            // left as it was. Together with trTotal_BeforePrint, each data item prints as either a
            // detail line or a total line, never both.
            var item = this.GetCurrentRow() as SalesDashboardDataSourceItemRow;
            var table = sender as XRTableRow;

            if (item == null || table == null)
            {
                return;
            }

            table.Visible = !item.IsTotal;
        }

        private void trTotal_BeforePrint(object sender, System.ComponentModel.CancelEventArgs e)
        {
	        var item = this.GetCurrentRow() as SalesDashboardDataSourceItemRow;
	        var table = sender as XRTableRow;

	        if (item == null || table == null)
	        {
		        return;
	        }

            table.Visible = item.IsTotal;
        }

        private void trValues_BeforePrint(object sender, System.ComponentModel.CancelEventArgs e)
        {
	        var item = this.GetCurrentRow() as SalesDashboardDataSourceItemRow;
	        var table = sender as XRTableRow;

	        if (item == null || table == null)
	        {
		        return;
	        }

            // When _isAltRow is false, the row becomes Transparent and the flag flips to true. On
            // the next row it gets the dark color and the flag flips back. The final assignment
            // gives the same color as the branch just taken.
            var altColor = Color.FromArgb(45, 46, 146);
            if (_isAltRow)
            {
                table.BackColor = altColor;
                _isAltRow = false;
            } 
            else
            {
                table.BackColor = System.Drawing.Color.Transparent;
                _isAltRow = true;
            }

            //make sure it has even value
            table.BackColor = _isAltRow ? System.Drawing.Color.Transparent : altColor;
        }
    }
}
