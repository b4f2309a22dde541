/*
 * Prints a work-order ticket label from a WorkOrderTicketDataSourceRow. When the row's
 * HideCompanyInfo is set, the logo and company address are passed to the hide helper and the data
 * table moves to the top; otherwise the table sits 90 below the top, under them. The logo is
 * loaded from the row's stream on each print, and the UPC barcode text falls back through three
 * row fields.
 */
using DevExpress.XtraReports.UI;
using OMS.Reports.Core.Extensions;
using OMS.Reports.Core.Helpers;
using OMS.Reports.DataSources;
using OMS.Reports.DataSources.Workorder;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using DevExpress.XtraPrinting.Drawing;

namespace OMS.Reports.WorkOrder;

public partial class WorkOrderTicketLabelWithLogoReport : XtraReport
{
    public WorkOrderTicketLabelWithLogoReport()
    {
        InitializeComponent();
    }

    protected override void OnBeforePrint(CancelEventArgs e)
    {
        base.OnBeforePrint(e);

        var currentRow = GetCurrentRow();

        if (currentRow is WorkOrderTicketDataSourceRow ticketDataSourceRow)
        {
            RemoveEmptyLabels(ticketDataSourceRow);
        }
    }

    private void RemoveEmptyLabels(WorkOrderTicketDataSourceRow source)
    {
        if (source == null)
        {
            return;
        }

        HideOrderControlsMethods.TryHideControls(source.HideCompanyInfo, pbLogo);
        HideOrderControlsMethods.TryHideControls(source.HideCompanyInfo, lblCompanyAddress);
    }
    
    private void pbLogo_BeforePrint(object sender, CancelEventArgs e)
    {
        var pb = sender as XRPictureBox;
        if (GetCurrentRow() is not BaseReportRow report)
            return;

        if (report.CompanyLogoStream is { Length: > 0 })
        {
            // The stream is rewound before reading, since an earlier read may have left its
            // position at the end; a null or empty stream, or FromStreamSafe returning null,
            // leaves the picture box without an image.
            report.CompanyLogoStream.Seek(0, SeekOrigin.Begin);
            var dxImage = ReportImageHelper.FromStreamSafe(report.CompanyLogoStream);
            pb.ImageSource = dxImage != null ? new ImageSource(dxImage) : null;
        }
        else
        {
            pb.ImageSource = null;
        }
    }

    private void bcItemUpcBarcode_BeforePrint(object sender, CancelEventArgs e)
    {
        var current = GetCurrentRow() as WorkOrderTicketDataSourceRow;
        if (current == null)
            return;

        var barcode = sender as XRBarCode;

        if (barcode == null)
            return;

        // Takes ItemBarcodeForPrint first, then ItemUPC, and otherwise ItemBarcode even if that is
        // empty.
        if (!string.IsNullOrEmpty(current.ItemBarcodeForPrint)) {
            barcode.Text = current.ItemBarcodeForPrint;
        } else if (!string.IsNullOrEmpty(current.ItemUPC))
        {
            barcode.Text = current.ItemUPC;
        } else
        {
            barcode.Text = current.ItemBarcode;
        }
    }

    private void tData_BeforePrint(object sender, CancelEventArgs e)
    {
        var current = GetCurrentRow() as WorkOrderTicketDataSourceRow;
        var table = sender as XRTable;

        if (current == null || table == null)
        {
            return;
        }

        table.Location = current.HideCompanyInfo
            ? new Point(0, 0)
            : new Point(0, 90);
    }
}
