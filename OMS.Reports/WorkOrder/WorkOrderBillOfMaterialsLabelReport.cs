/*
 * Prints bill-of-materials labels from an array of work order rows, adapting the layout to whether
 * lots, notes and items are present. Before printing, OnBeforePrint hides the items subreport and
 * the lots-and-notes rows based on the first row, then deletes the notes or lots cells from every
 * table row when no row has that value. While printing, the per-row handlers read the current row,
 * set row heights and toggle the lots and notes cells. The subreport handler passes the row's
 * items and a lots flag to the items subreport.
 */
namespace OMS.Reports.WorkOrder;

using System.ComponentModel;
using OMS.Reports.Core.Extensions;
using OMS.Reports.DataSources.Label.ItemLabel;
using OMS.Reports.DataSources.Workorder;

/// <inheritdoc />
public partial class WorkOrderBillOfMaterialsLabelReport : DevExpress.XtraReports.UI.XtraReport
{
    /// <inheritdoc />
    public WorkOrderBillOfMaterialsLabelReport()
        => this.InitializeComponent();

    /// <inheritdoc />
    protected override void OnBeforePrint(CancelEventArgs e)
    {
        base.OnBeforePrint(e);
        // Only an array source is handled. The first row alone decides which rows are hidden, and
        // columns are removed only when no label needs them, so the array must not be empty.
        if (this.DataSource is WorkOrderBillOfMaterialsDataSourceRow[] sources)
        {
            this.RemoveEmptyLabels(sources[0]);
            
            // BeginInit and EndInit bracket the cell deletions so the table's layout updates wait
            // until every cell has been removed.
            this.tData.BeginInit();

            foreach (object item in this.tData.Rows)
            {
                if (item is DevExpress.XtraReports.UI.XRTableRow xrTableRow)
                {
                    // Both All checks cover the whole array, so every table row gets the same
                    // result.
                    if (sources.All(s => string.IsNullOrEmpty(s.Note)))
                    {
                        xrTableRow.DeleteCell(this.tcNotesTitle);
                        xrTableRow.DeleteCell(this.tcNotesValue);
                    }

                    if (sources.All(s => string.IsNullOrEmpty(s.Lots)))
                    {
                        xrTableRow.DeleteCell(this.tcLotsTitle);
                        xrTableRow.DeleteCell(this.tcLotsValue);
                    }
                }
            }
            
            this.tData.EndInit();
        }
    }

    private void ItemsSubReport_BeforePrint(object sender, CancelEventArgs e)
    {
        WorkOrderBillOfMaterialsLabelItemsSubReport report = (WorkOrderBillOfMaterialsLabelItemsSubReport)((DevExpress.XtraReports.UI.XRSubreport)sender).ReportSource;
        WorkOrderBillOfMaterialsDataSourceRow? data = this.GetCurrentRow() as WorkOrderBillOfMaterialsDataSourceRow;
        // When lots are present, the items subreport uses its shorter rows, for example 54 instead
        // of 60 per item.
        report.ShowLots = !string.IsNullOrEmpty(data?.Lots);
         // A row with no items, or no current row, gets an empty list, so the subreport is never
         // given null.
         report.DataSource = data?.Items?.ToList() ?? [];
    }

    /// <summary>
    /// Each condition is passed to TryHideControls with the control it governs: the subreport
    /// depends on the item count, and both lots-and-notes rows depend on lots and note both being
    /// empty.
    /// </summary>
    private void RemoveEmptyLabels(WorkOrderBillOfMaterialsDataSourceRow source)
    {
        (source.Items.Count == 0).TryHideControls(this.ItemsSubReport);

        (string.IsNullOrEmpty(source.Lots) && string.IsNullOrEmpty(source.Note)).TryHideControls(this.trLotsAndNotesTitle);
        (string.IsNullOrEmpty(source.Lots) && string.IsNullOrEmpty(source.Note)).TryHideControls(this.trLotsAndNotesValue);
    }

    private void trTitle_BeforePrint(object sender, CancelEventArgs e)
    {
        WorkOrderBillOfMaterialsDataSourceRow? data = this.GetCurrentRow() as WorkOrderBillOfMaterialsDataSourceRow;
        // Each height handler leaves the row unchanged when the sender is not a table row or the
        // current row is not a bill-of-materials row.
        if (sender is not DevExpress.XtraReports.UI.XRTableRow row || data is null)
            return;

        // For example, a row with a note but no lots gets 26, and a row with neither gets 35.
        row.Height = string.IsNullOrEmpty(data.Lots) && string.IsNullOrEmpty(data.Note) ? 35 : 26;
    }

    private void trValue_BeforePrint(object sender, CancelEventArgs e)
    {
        WorkOrderBillOfMaterialsDataSourceRow? data = this.GetCurrentRow() as WorkOrderBillOfMaterialsDataSourceRow;
        if (sender is not DevExpress.XtraReports.UI.XRTableRow row || data is null)
            return;

        row.Height = string.IsNullOrEmpty(data.Lots) && string.IsNullOrEmpty(data.Note) ? 35 : 28;
    }

    private void trItemValue_BeforePrint(object sender, CancelEventArgs e)
    {
        WorkOrderBillOfMaterialsDataSourceRow? data = this.GetCurrentRow() as WorkOrderBillOfMaterialsDataSourceRow;
        if (sender is not DevExpress.XtraReports.UI.XRTableRow row || data is null)
            return;

        // The rows grow only when lots and note are both empty, whereas the subreport's row
        // heights depend on lots alone.
        row.Height = string.IsNullOrEmpty(data.Lots) && string.IsNullOrEmpty(data.Note) ? 60 : 54;
    }

    private void tcNotes_BeforePrint(object sender, CancelEventArgs e)
    {
        WorkOrderBillOfMaterialsDataSourceRow? data = this.GetCurrentRow() as WorkOrderBillOfMaterialsDataSourceRow;
        if (sender is not DevExpress.XtraReports.UI.XRTableCell cell || data is null)
            return;

        // This is decided per row, whereas OnBeforePrint deletes cells only when no row has a value.
        cell.Visible = !string.IsNullOrEmpty(data.Note);
    }

    private void tcLots_BeforePrint(object sender, CancelEventArgs e)
    {
        WorkOrderBillOfMaterialsDataSourceRow? data = this.GetCurrentRow() as WorkOrderBillOfMaterialsDataSourceRow;
        if (sender is not DevExpress.XtraReports.UI.XRTableCell cell || data is null)
            return;

        // As with notes, a lots cell that OnBeforePrint did not delete is still hidden on rows
        // without lots.
        cell.Visible = !string.IsNullOrEmpty(data.Lots);
    }
}
