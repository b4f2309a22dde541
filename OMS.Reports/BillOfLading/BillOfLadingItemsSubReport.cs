/*
 * Defines the bill of lading items subreport, restyling each description cell as its rows print.
 */
using DevExpress.XtraReports.UI;
using OMS.Reports.DataSources.BillOfLadingReport;
using System.ComponentModel;

namespace OMS.Reports.BillOfLading;

public partial class BillOfLadingItemsSubReport : XtraReport
{
    public BillOfLadingItemsSubReport()
    {
        InitializeComponent();
    }

    private void xrTableCellDescription_BeforePrint(object sender, CancelEventArgs e)
    {
        if (GetCurrentRow() is not BillOfLadingDataSourceItemRow currentRow) return;

        var isPreviousRow = currentRow == GetPreviousRow();
        var xrCell = sender as XRTableCell;

        // Header rows are bold with 30 top padding, or 10 when the row is the same as the previous
        // one; both branches set font and padding because one cell is restyled for every row.
        if (currentRow.IsHeader)
        {
            xrCell.Padding = isPreviousRow ? new(8, 8, 10, 8) : new(8, 8, 30, 8);
            xrCell.Font = new("Segoe UI", 9f, DevExpress.Drawing.DXFontStyle.Bold);
        }
        else
        {
            xrCell.Padding = new(8, 8, 10, 8);
            xrCell.Font = new("Segoe UI", 9f, DevExpress.Drawing.DXFontStyle.Regular);
        }
    }
}
