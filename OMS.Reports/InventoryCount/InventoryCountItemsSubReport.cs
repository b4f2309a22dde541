/*
 * Prints the item table of an inventory count. When ShowItemImage is false it removes the image
 * cell from the value and header tables. It then hooks handlers that fix the widths of the number
 * and image cells and size each picture and value row by whether its data row has an image stream,
 * and finally applies SetHebrew. All of this runs in OnBeforePrint, so ShowItemImage must be set
 * before printing.
 */
using DevExpress.XtraReports.UI;
using System.ComponentModel;
using OMS.Reports.DataSources.InventoryCountReport;
using OMS.Reports.Core.Helpers;
using OMS.Reports.Core.Extensions;

namespace OMS.Reports.InventoryCount {
    public partial class InventoryCountItemsSubReport : DevExpress.XtraReports.UI.XtraReport
    {
        public InventoryCountItemsSubReport()
        {
            InitializeComponent();
        }

        public bool ShowItemImage { get; set; }
        protected override void OnBeforePrint(CancelEventArgs e)
        {
            base.OnBeforePrint(e);

            xrMainTable.BeginInit();
            foreach (var tableRow in xrMainTable.Rows)
            {
                var xrTableRow = tableRow as XRTableRow;
                if (xrTableRow != null && !ShowItemImage)
                {
                    xrTableRow.DeleteCell(xrTableCellImage);
                }
            }
            xrMainTable.EndInit();

            xrHeaderTable.BeginInit();
            foreach (var tableRow in xrHeaderTable.Rows)
            {
                var xrTableRow = tableRow as XRTableRow;
                if (xrTableRow != null && !ShowItemImage)
                {
                    xrTableRow.DeleteCell(xrTableCellImageTitle);
                }
            }
            xrHeaderTable.EndInit();

            // The handlers are attached here, after any image cells have been removed. The number
            // handler is shared by the value and title cells, so both columns print at width 34.
            xrTableRowValue.BeforePrint += xrTableRowValue_BeforePrint;
            xrTableCellRowNumber.BeforePrint += xrTableCellNumber_BeforePrint;
            xrTableCellRowNumberTitle.BeforePrint += xrTableCellNumber_BeforePrint;

            xrTableCellImage.BeforePrint += xrTableCellImage_BeforePrint;
            // The image title and value cells share one handler, so both columns print at width
            // 54.
            xrTableCellImageTitle.BeforePrint += xrTableCellImage_BeforePrint;

            pbItemImage.BeforePrint += pbItemImage_BeforePrint;

            this.SetHebrew();
        }

        /// <summary>
        /// Any non-null stream counts here, even an empty one. ShowItemImage is checked again, so a
        /// report with the image column hidden still gets the 10-high empty box. The stream is
        /// rewound before FromStreamSafe reads it.
        /// </summary>
        private void pbItemImage_BeforePrint(object sender, CancelEventArgs e)
        {
            var currentRow = GetCurrentRow() as InventoryCountDataSourceItemRow;
            if (currentRow == null) return;

            var pictureBox = sender as XRPictureBox;
            if (currentRow.ImageStream != null && ShowItemImage)
            {
                pictureBox.Height = 49;
                currentRow.ImageStream.Seek(0, System.IO.SeekOrigin.Begin);
                var image = ReportImageHelper.FromStreamSafe(currentRow.ImageStream);
                pbItemImage.ImageSource = image != null ? new DevExpress.XtraPrinting.Drawing.ImageSource(image) : null;
            }
            else
            {
                pbItemImage.Height = 10;
                pbItemImage.ImageSource = null;
            }
        }
        private void xrTableCellNumber_BeforePrint(object sender, CancelEventArgs e)
        {
            var tableCell = sender as XRTableCell;
            if (tableCell != null)
            {
                tableCell.Width = 34;
            }
        }

        private void xrTableCellImage_BeforePrint(object sender, CancelEventArgs e)
        {
            var tableCell = sender as XRTableCell;
            if (tableCell != null)
            {
                tableCell.Width = 54;
            }
        }

        /// <summary>
        /// With an image shown, only the row is set to 54. Otherwise the row, its parent table and
        /// the table's own parent are all set to 28, so the container shrinks with the row. For
        /// example, a row with no image stream prints 28 high instead of 54.
        /// </summary>
        void xrTableRowValue_BeforePrint(object sender, CancelEventArgs e)
        {
            var currentRow = GetCurrentRow() as InventoryCountDataSourceItemRow;
            if (currentRow == null) return;

            var tableRow = sender as XRTableRow;
            if (currentRow.ImageStream != null && ShowItemImage)
            {
                tableRow.Height = 54;
            }
            else
            {
                tableRow.Height = 28;
                tableRow.Parent.Height = 28;
                tableRow.Parent.Parent.Height = 28;
            }
        }
    }
}
