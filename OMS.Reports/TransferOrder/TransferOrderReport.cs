/*
 * Prints a transfer order. OnBeforePrint takes the first row of a TransferOrderDataSourceRow
 * array, sets the barcode from it, and passes the memo and order-note values to
 * HideOrderControlsMethods. The header and items subreports are fed from the current row in their
 * BeforePrint handlers. The items subreport also receives ShowCases and ShowPallets, so both must
 * be set before printing.
 */
using OMS.Reports.Core.Extensions;
using OMS.Reports.DataSources;
using OMS.Reports.DataSources.TransferOrder;
using System.Linq;
using DevExpress.XtraPrinting.Drawing;
using OMS.Reports.Subreports;

namespace OMS.Reports.TransferOrder;

public partial class TransferOrderReport : DevExpress.XtraReports.UI.XtraReport
{
    public TransferOrderReport()
    {
        InitializeComponent();
    }

    /// <summary>
    /// Copied to the items subreport each time that subreport prints, together with ShowPallets.
    /// </summary>
    public bool ShowCases { get; set; }

    public bool ShowPallets { get; set; }

    protected override void OnBeforePrint(System.ComponentModel.CancelEventArgs e)
    {
        base.OnBeforePrint(e);

        if (DataSource is TransferOrderDataSourceRow[] source)
        {
            // An empty or null barcode leaves the control's existing text unchanged.
            if (!string.IsNullOrEmpty(source[0].Barcode))
            {
                xrOrderBarCode.Text = source[0].Barcode;
            }

            RemoveEmptyLabels(source[0]);
        }
    }

    private void RemoveEmptyLabels(TransferOrderDataSourceRow source)
    {
        HideOrderControlsMethods.TryHideControls(string.IsNullOrEmpty(source.Memo), sbMemo);
        // Null OrderNotes passes null; otherwise the notes are copied into an object array.
        HideOrderControlsMethods.TryHideControls(source.OrderNotes?.Cast<object>().ToArray(), drOrderNotes);
    }

    private void DefaultHeaderSubReport_BeforePrint(object sender, System.ComponentModel.CancelEventArgs e)
    {
        var header = (DefaultHeaderSubReport)((DevExpress.XtraReports.UI.XRSubreport)sender).ReportSource;
        var currentRow = GetCurrentRow() as BaseReportRow;
        // The header always receives a one-element array; if the current row is not a
        // BaseReportRow, that element is null.
        header.DataSource = new DataSources.BaseReportRow[] { currentRow };
    }

    private void TransferOrderItemsSubReport_BeforePrint(object sender, System.ComponentModel.CancelEventArgs e)
    {
        var itemsReport = (TransferOrderItemsSubReport)((DevExpress.XtraReports.UI.XRSubreport)sender).ReportSource;
        var source = GetCurrentRow() as TransferOrderDataSourceRow;

        itemsReport.DataSource = source?.Items == null ? new System.Collections.Generic.List<TransferOrderDataSourceItemRow>() : source.Items.ToList();
        // The unit-of-measure column is hidden only when every item lacks a name; an empty item
        // list also counts as all empty. Otherwise it is set back to false.
        if (source?.Items?.ToList().All(x => string.IsNullOrEmpty(x.UnitOfMeasureName)) == true)
        {
            itemsReport.HideUom = true;
        }
        else
        {
            itemsReport.HideUom = false;
        }
        itemsReport.ShowCases = ShowCases;
        itemsReport.ShowPallets = ShowPallets;
        // A missing FormBuilderFields is replaced with a new default row, so this handler never
        // passes null.
        itemsReport.FormBuilderFields = source?.FormBuilderFields ?? new ItemPackagingFormBuilderDataSourceRow();
    }
}
