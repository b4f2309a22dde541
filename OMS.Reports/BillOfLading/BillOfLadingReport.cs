/*
 * Builds the bill of lading report from an array of rows. Before printing, the first row alone
 * sets the barcode, keeps or removes the pallet-quantity cells, and decides which labels and
 * subreports are hidden. Per-row events then load the company logo and give each subreport the
 * current row's items or pallets.
 */
using DevExpress.XtraReports.UI;
using OMS.Reports.Base;
using OMS.Reports.Core.Extensions;
using OMS.Reports.Core.Helpers;
using OMS.Reports.DataSources.BillOfLadingReport;
using System.ComponentModel;
using System.IO;
using System.Linq;

namespace OMS.Reports.BillOfLading;

public partial class BillOfLadingReport : XtraReport
{
    /// <summary>
    /// Chooses the pallet layout over the items layout; RemoveEmptyLabels reads it during
    /// OnBeforePrint, so set it before printing.
    /// </summary>
    public bool DisplayByPallet { get; set; } = default;

    public BillOfLadingReport()
    {
        InitializeComponent();
    }

    protected override void OnBeforePrint(System.ComponentModel.CancelEventArgs e)
    {
        base.OnBeforePrint(e);

        var dataSource = DataSource as BillOfLadingDataSourceRow[];

        // Nothing is changed when the data source is not a non-empty row array, and only the first
        // row is consulted.
        if (dataSource != null && dataSource.Length > 0)
        {
            if (!string.IsNullOrEmpty(dataSource[0].Barcode))
            {
                xrOrderBarCode.Text = dataSource[0].Barcode;
            }

            tData1.BeginInit();

            foreach (var row in tData1.Rows)
            {
                var tableRow = row as XRTableRow;
                if (tableRow != null)
                {
                    // Without LtlNumOfPallets, the title and value cells are removed from every
                    // row rather than printed empty.
                    if (!dataSource[0].LtlNumOfPallets.HasValue)
                    {
                        tableRow.DeleteCell(this.tcQtyOfPalletsTitle);
                        tableRow.DeleteCell(this.tcQtyOfPalletsValue);
                    }
                }
            }

            tData1.EndInit();

            RemoveEmptyLabels(dataSource[0]);
        }
    }

    private void RemoveEmptyLabels(BillOfLadingDataSourceRow source)
    {
        HideOrderControlsMethods.TryHideControls(
            string.IsNullOrEmpty(source.PickupNumber),
        [
            lblPickupNumber,
        ]);

        HideOrderControlsMethods.TryHideControls(
            DisplayByPallet,
        [
            sbItemsSubReport,
        ]);

        HideOrderControlsMethods.TryHideControls(
            !DisplayByPallet,
        [
            sbPalletsSubReport,
        ]);

        // The pallets subreport is also tied to a null or empty Pallets array, in addition to the
        // DisplayByPallet condition above.
        HideOrderControlsMethods.TryHideControls(
            source.Pallets == null || source.Pallets?.Length == 0,
        [
            sbPalletsSubReport,
        ]);
    }

    private void pbLogo_BeforePrint(object sender, System.ComponentModel.CancelEventArgs e)
    {
        if (GetCurrentRow() is not BillOfLadingDataSourceRow currentRow)
        {
            return;
        }

        var xrPictureBox = sender as XRPictureBox;

        if (currentRow.CompanyLogoStream?.Length > 0)
        {
            // The stream is rewound first because an earlier read may have left its position at
            // the end; a null result from the helper clears the image.
            currentRow.CompanyLogoStream.Seek(0, SeekOrigin.Begin);
            var image = ReportImageHelper.FromStreamSafe(currentRow.CompanyLogoStream);
            xrPictureBox.ImageSource = (image is not null) ? new DevExpress.XtraPrinting.Drawing.ImageSource(image) : null;
        }
        else
        {
            xrPictureBox.ImageSource = null;
        }
    }

    private void ShipOrderItemsSubReport_BeforePrint(object sender, CancelEventArgs e)
    {
        var subReport = (BillOfLadingItemsSubReport)((XRSubreport)sender).ReportSource;
        var dS = GetCurrentRow() as BillOfLadingDataSourceRow;
        // A missing row or Items array yields an empty list, so the subreport never gets a null
        // data source; the pallets handler below does the same with Pallets.
        var data = dS?.Items?.ToList() ?? new();
        subReport.DataSource = data;
    }

    private void BillOfLadingPalletsSubReport_BeforePrint(object sender, System.ComponentModel.CancelEventArgs e)
    {
        var subReport = (BillOfLadingPalletsSubReport)((DevExpress.XtraReports.UI.XRSubreport)sender).ReportSource;
        var dS = GetCurrentRow() as BillOfLadingDataSourceRow;
        var data = dS?.Pallets?.ToList() ?? new();
        subReport.DataSource = data;
    }
}
