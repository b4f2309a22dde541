/*
 * Prints order statistics as a subreport with a group title, a detail line for each item and a
 * total line. When ShowCost is false, OnBeforePrint sets the title and removes the cost and net
 * percent columns from both the header and value tables. Per-row handlers choose between detail
 * and total display based on IsTotal.
 */
using DevExpress.XtraReports.UI;
using OMS.Models.Shared.Dashboard.BlockModels;

namespace OMS.Reports.Dashboard
{
    public partial class SalesDashboardOrdersInfoSubReport : XtraReport
    {
        public SalesDashboardOrdersInfoSubReport()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Both options are read in OnBeforePrint, so they must be set before the report prints.
        /// </summary>
        public string GroupTitle { get; set; }
        public bool ShowCost { get; set; }

		protected override void OnBeforePrint(System.ComponentModel.CancelEventArgs e)
		{
			base.OnBeforePrint(e);

			//Header
			tHeader.BeginInit();

			tcHeaderGroupTitle.Text = GroupTitle;

			tHeader.EndInit();

			tHeaderInner.BeginInit();

			//Hide expenses
			foreach (var item in tHeaderInner.Rows)
			{
				var row = item as XRTableRow;

                if (row != null)
				{
                    // Header cells are removed under the same condition as the value cells below,
                    // so the columns stay aligned.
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

            //Hide expenses
			foreach (var item in tValuesInner.Rows)
			{
				var row = item as XRTableRow;

                if (row != null)
				{
                    // The detail and total cells are both passed for every row, so one loop covers
                    // trValuesInner and trTotal.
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
            // If the current row is of another type, visibility is left unchanged. For
            // DashboardOrderStatsItemDto rows, this handler and trTotal_BeforePrint together show
            // exactly one of the two rows.
            var item = this.GetCurrentRow() as DashboardOrderStatsItemDto;
            var table = sender as XRTableRow;

            if (item == null || table == null)
            {
                return;
            }

            table.Visible = !item.IsTotal;
        }

        private void trTotal_BeforePrint(object sender, System.ComponentModel.CancelEventArgs e)
        {
	        var item = this.GetCurrentRow() as DashboardOrderStatsItemDto;
	        var table = sender as XRTableRow;

	        if (item == null || table == null)
	        {
		        return;
	        }

            table.Visible = item.IsTotal;
        }
    }
}
