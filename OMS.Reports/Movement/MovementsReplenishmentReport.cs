/*
 * For each detail row, passes that row to the header subreport and its items to the items
 * subreport. Column flags are copied onto the items subreport before its data is set, so its
 * OnBeforePrint can read them.
 */
using System.ComponentModel;
using System.Linq;
using DevExpress.XtraReports.UI;
using OMS.Reports.DataSources;
using OMS.Reports.DataSources.Movements;
using OMS.Reports.Movement;

namespace OMS.Reports.Movement
{
    public partial class MovementsReplenishmentReport : XtraReport
    {
        public MovementsReplenishmentReport()
        {
            this.InitializeComponent();
		}

        private void DefaultHeaderSubReport_BeforePrint(object sender, CancelEventArgs e)
        {
            var subreport = (DefaultHeaderSubReport)((XRSubreport)sender).ReportSource;

            var data = GetCurrentRow() as BaseReportRow;

            // The header subreport gets a one-element array holding the current row. If the row is
            // not a BaseReportRow, that element is null.
            subreport.DataSource = new[] { data };
        }

        private void InventoryCountSubReport_BeforePrint(object sender, CancelEventArgs e)
        {
            var subreport = (MovementsReplenishmentItemsSubReport)((XRSubreport)sender).ReportSource;

            var data = GetCurrentRow() as MovementsReplenishmentDataSourceRow;

            // A missing row or a null Items gives an empty list, so the subreport prints no item
            // rows.
            var items = data?.Items?.ToList() ?? new();

            // When the row is missing, every flag falls back to true, and all columns are shown.
            subreport.ShowNameColumn = data?.ShowNameColumn ?? true;
            subreport.ShowDescriptionColumn = data?.ShowDescriptionColumn ?? true;
            subreport.ShowStoreFromColumn = data?.ShowStoreFromColumn ?? true;
            subreport.ShowFromLocation = data?.ShowFromLocation ?? true;
            subreport.ShowQtyOnFromLocation = data?.ShowQtyOnFromLocation ?? true;
            subreport.ShowToLocation = data?.ShowToLocation ?? true;
            subreport.ShowQtyOnToLocation = data?.ShowQtyOnToLocation ?? true;
            subreport.ShowStoreToColumn = data?.ShowStoreToColumn ?? true;
            subreport.ShowMoveQty = data?.ShowMoveQty ?? true;

            subreport.DataSource = items;
        }
    }
}
