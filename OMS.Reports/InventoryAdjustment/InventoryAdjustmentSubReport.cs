/*
 * Prints the item rows of an inventory adjustment. When ShowUom is false it removes the
 * unit-of-measure cell from every value row and the unit-of-measure title from every header row.
 * Each picture box is sized by whether its data row has image bytes, and the title row's first and
 * last cells get inner-side borders once per report instance. The table changes happen in
 * OnBeforePrint, so ShowUom must be set before the report prints.
 */
using System.ComponentModel;
using DevExpress.XtraPrinting;
using DevExpress.XtraReports.UI;
using OMS.Reports.Core.Extensions;
using OMS.Reports.DataSources.InventoryAdjustment;
using OMS.Reports.Core.Helpers;

namespace OMS.Reports.InventoryAdjustment
{
    public partial class InventoryAdjustmentSubReport : DevExpress.XtraReports.UI.XtraReport
    {
        public InventoryAdjustmentSubReport()
        {
            InitializeComponent();
        }

        public bool ShowUom { get; set; }
        protected override void OnBeforePrint(CancelEventArgs e)
        {
            base.OnBeforePrint(e);
            // Both tables stay in init mode until both loops finish, so the cell removals take
            // effect together in the EndInit calls below.
            xrMainTable.BeginInit();
            xrHeaderTable.BeginInit();
            // ShowUom is checked inside the loop, so when it is true the rows are visited but
            // nothing changes.
            foreach (var tableRow in xrMainTable.Rows)
            {
                var xrTableRow = tableRow as XRTableRow;
                if (xrTableRow != null && !ShowUom)
                {
                    xrTableRow.DeleteCell(xrTableCellUomValue);
                }
            }

            foreach (var tableRow in xrHeaderTable.Rows)
            {
                var xrTableRow = tableRow as XRTableRow;
                if (xrTableRow != null && !ShowUom)
                {
                    xrTableRow.DeleteCell(xrTableCellUomTitle);
                }
            }
            xrMainTable.EndInit();
            xrHeaderTable.EndInit();
        }
        /// <summary>
        /// A non-empty ImageStream gives a 49-high box. The stream is rewound to position 0 first
        /// so it is read from its start even if an earlier pass moved it. A null or zero-length
        /// stream shrinks the box to 10 and clears the image. Bytes that FromStreamSafe cannot turn
        /// into an image keep the 49 height but show nothing.
        /// </summary>
        private void pbItemImage_BeforePrint(object sender, CancelEventArgs e)
        {
            var currentRow = GetCurrentRow() as InventoryAdjustmentItemDataSourceRow;
            if (currentRow == null) return;
            var pictureBox = sender as XRPictureBox;
            
            if (currentRow.ImageStream != null &&  currentRow.ImageStream.Length > 0)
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
        /// <summary>
        /// Set after the first trTitles print, so the border change runs once per instance even if
        /// the title row prints again.
        /// </summary>
        private bool _bordersSetted = false;
        private void trTitles_BeforePrint(object sender, CancelEventArgs e)
        {
            var row = sender as XRTableRow;
            var count = row?.Cells.Count;
            // count is nullable, but when row is null the method returns before count is used. An
            // empty row still sets the flag. With 3 cells, cell 0 keeps only a right border and
            // cell 2 only a left one.
            if (row == null || _bordersSetted) return;
            if (count > 0)
            {
                var firstCell = row.Cells[0];
                var lastCell = row.Cells[count.Value - 1];
                firstCell.Borders = BorderSide.Right;
                lastCell.Borders = BorderSide.Left;
            }
            _bordersSetted = true;

        }
    }
}
