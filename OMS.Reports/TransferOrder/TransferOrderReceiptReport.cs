/*
 * Fills a transfer order receipt as it prints. When the data source is a
 * TransferOrderReceiptDataSourceRow array, OnBeforePrint adds the total-quantity binding and
 * passes the first row's empty fields to HideOrderControlsMethods along with the matching band and
 * table rows; any other source skips this setup. The items subreport and the logo picture read the
 * current row in their own BeforePrint handlers, so each draws from the row being printed.
 */
using DevExpress.XtraPrinting.BarCode;
using OMS.Reports.Core.Extensions;
using OMS.Reports.Core.Helpers;
using OMS.Reports.DataSources;
using OMS.Reports.DataSources.TransferOrderReport;
using OMS.Shared.Common;
using System.Collections.Generic;
using System.Linq;
using DevExpress.XtraPrinting.Drawing;

namespace OMS.Reports.TransferOrder;

public partial class TransferOrderReceiptReport : DevExpress.XtraReports.UI.XtraReport
{
    /// <summary>
    /// Set after the first print adds the TotalQty expression binding, and stays true for the life
    /// of this instance.
    /// </summary>
    private bool totalQtyBindingAdded;

    public TransferOrderReceiptReport()
    {
        InitializeComponent();
    }

    protected override void OnBeforePrint(System.ComponentModel.CancelEventArgs e)
    {
        base.OnBeforePrint(e);

        var format = RoundConstants.TotalWithCurrencySymbolStringFormat;
        if (DataSource is TransferOrderReceiptDataSourceRow[] source)
        {
            // Binding is added only on the first print of this instance, so repeated runs keep a
            // single binding on the cell. A null TotalQty prints as blank instead of zero.
            if (!totalQtyBindingAdded)
            {
                tcTotalQtyValue.ExpressionBindings.AddRange(new DevExpress.XtraReports.UI.ExpressionBinding[] { new DevExpress.XtraReports.UI.ExpressionBinding("BeforePrint", "Text", "Iif(IsNull([TotalQty]), '', [TotalQty])") });
                totalQtyBindingAdded = true;
            }

            // Only the first row decides these flags, so values in later rows have no effect on
            // them.
            RemoveEmptyLabels(source[0]);
        }
    }

    private void RemoveEmptyLabels(TransferOrderReceiptDataSourceRow source)
    {
        // The logo band gets both candidate values instead of a single flag, leaving the decision
        // to the object-array overload.
        HideOrderControlsMethods.TryHideControls(new object[] { source.CompanyLogoUrl, source.ImageStream }, sbCompanyLogo);
        HideOrderControlsMethods.TryHideControls(string.IsNullOrEmpty(source.CompanyPhone), trPhone);
        HideOrderControlsMethods.TryHideControls(string.IsNullOrEmpty(source.CompanyWebsite), trWebsite);
        HideOrderControlsMethods.TryHideControls(string.IsNullOrEmpty(source.Register), trRegister);
        HideOrderControlsMethods.TryHideControls(string.IsNullOrEmpty(source.UserName), trUser);
        HideOrderControlsMethods.TryHideControls(string.IsNullOrEmpty(source.BillFrom), trBillFrom);
        HideOrderControlsMethods.TryHideControls(string.IsNullOrEmpty(source.BillTo), trBillTo);
    }

    private void ItemsSubreport_BeforePrint(object sender, System.ComponentModel.CancelEventArgs e)
    {
        var itemsReport = (TransferOrderReceiptItemsSubReport)((DevExpress.XtraReports.UI.XRSubreport)sender).ReportSource;
        var source = GetCurrentRow() as TransferOrderReceiptDataSourceRow;

        // A row without items still gets an empty list, so this handler always gives the subreport
        // a non-null data source; ToList copies the items into a new list.
        itemsReport.DataSource = source?.Items == null ? new List<TransferOrderReceiptDataSourceItemRow>() : source.Items.ToList();

        // When the current row is not a receipt row, QtyName is set to null.
        itemsReport.QtyName = source?.QtyName;
    }

    private void pbLogo_BeforePrint(object sender, System.ComponentModel.CancelEventArgs e)
    {
        if (GetCurrentRow() is not TransferOrderReceiptDataSourceRow source) return;

        var pictureBox = sender as DevExpress.XtraReports.UI.XRPictureBox;
        // ImageStream is used ahead of CompanyLogoStream when both are set.
        var stream = source.ImageStream ?? source.CompanyLogoStream;
        // Rewinding to the start lets a stream whose position was moved by an earlier read be read
        // again from the beginning.
        if (stream != null) stream.Seek(0, System.IO.SeekOrigin.Begin);
        if (stream != null && stream.Length > 0)
        {
            var image = ReportImageHelper.FromStreamSafe(stream);
            // If the helper returns null, the picture gets no image rather than a wrapped null.
            pictureBox.ImageSource = image != null ? new DevExpress.XtraPrinting.Drawing.ImageSource(image) : null;
        }
        else
        {
            // A missing or zero-length stream also leaves the picture without an image.
            pictureBox.ImageSource = null;
        }
    }
}
