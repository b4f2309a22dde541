/*
 * Shapes a DevExpress items subreport at print time. Before printing, the body and header tables
 * drop the unit, case and pallet columns that HideUom, ShowCases and FormBuilderFields turn off,
 * and the case and pallet header captions are taken from FormBuilderFields. Per-row BeforePrint
 * handlers then use the current data row's IsHeader flag to show either a header row or a values
 * row. They also adjust borders and padding and set the number cell's width.
 */
namespace OMS.Reports.TransferOrder {
    using System.ComponentModel;
    using System.Drawing.Printing;
    using DevExpress.XtraReports.UI;
    using OMS.Reports.Core.Extensions;
    using DevExpress.XtraPrinting;
    using OMS.Reports.DataSources;
    using OMS.Reports.DataSources.TransferOrder;

    public partial class TransferOrderItemsSubReport : DevExpress.XtraReports.UI.XtraReport {
        /// <summary>
        /// When true, the unit column is removed from both the body table and the header table.
        /// </summary>
        public bool HideUom { get; set; }
        
        /// <summary>
        /// Master switch for the four case and pallet columns: when false, all four are removed
        /// whatever FormBuilderFields says.
        /// </summary>
        public bool ShowCases { get; set; }
        
        public bool ShowPallets { get; set; }
        
        /// <summary>
        /// Must be assigned before printing, because OnBeforePrint reads its captions
        /// unconditionally and reads its per-column flags whenever ShowCases is true.
        /// </summary>
        public ItemPackagingFormBuilderDataSourceRow FormBuilderFields { get; set; }
        
        public TransferOrderItemsSubReport() {
            InitializeComponent();
        }

        protected override void OnBeforePrint(CancelEventArgs e) {
            base.OnBeforePrint(e);

            // Deletions are grouped between BeginInit and EndInit. Each column's condition here
            // matches the one used for the header table below, so a column and its title are
            // removed together.
            this.xrMainTable.BeginInit();
            foreach (var cell in this.xrMainTable.Rows) {
                var row = cell as XRTableRow;
                if (row == null)
                    continue;

                if (HideUom)
                    row.DeleteCell(xrTableCellUom);

                // Example: with ShowCases true and ShowQtyPerCaseColumn false, only the
                // quantity-per-case cell goes. With ShowCases false, all four case and pallet
                // cells go.
                if (!ShowCases || !FormBuilderFields.ShowQtyPerCaseColumn)
                    row.DeleteCell(xrTableCellQtyPerCase);

                if (!ShowCases || !FormBuilderFields.ShowNumOfCasesColumn)
                    row.DeleteCell(xrTableCellCases);

                if (!ShowCases || !FormBuilderFields.ShowCasePerPalletColumn)
                    row.DeleteCell(xrTableCellCartonPerPalletQty);

                if (!ShowCases || !FormBuilderFields.ShowNumOfPalletsColumn)
                    row.DeleteCell(xrTableCelNumberOfPallets);
            }

            this.xrMainTable.EndInit();

            this.xrHeaderTable.BeginInit();
            xrTableCellQtyPerCaseTitle.Text = FormBuilderFields.QtyPerCaseName;
            xrTableCellCasesTitle.Text = FormBuilderFields.NumOfCasesName;
            xrTableCellCartonPerPalletTitle.Text = FormBuilderFields.CasePerPalletName;
            xrTableCellNumberOfPalletsTitle.Text = FormBuilderFields.NumOfPalletsName;
            foreach (var cell in this.xrHeaderTable.Rows) {
                var row = cell as XRTableRow;
                if (row == null)
                    continue;
                
                if (HideUom)
                    row.DeleteCell(xrTableCellUomTitle);
                
                if (!ShowCases || !FormBuilderFields.ShowQtyPerCaseColumn)
                    row.DeleteCell(xrTableCellQtyPerCaseTitle);
                
                if (!ShowCases || !FormBuilderFields.ShowNumOfCasesColumn)
                    row.DeleteCell(xrTableCellCasesTitle);
                
                if (!ShowCases || !FormBuilderFields.ShowCasePerPalletColumn)
                    row.DeleteCell(xrTableCellCartonPerPalletTitle);

                if (!ShowCases || !FormBuilderFields.ShowNumOfPalletsColumn)
                    row.DeleteCell(xrTableCellNumberOfPalletsTitle);
            }
            this.xrHeaderTable.EndInit();
        }

        private void trTitles_BeforePrint(object sender, CancelEventArgs e) {
            // Clears every border of the last cell in the titles row; a row with no cells is left
            // unchanged.
            var row = sender as XRTableRow;
            if (row == null)
                return;
            var cellCount = row.Cells.Count;
            if (cellCount > 0)
                row.Cells[cellCount - 1].Borders = BorderSide.None;
        }

        private void trHeader_BeforePrint(object sender, CancelEventArgs e) {
            // The current data row decides this row's role: it is shown only for header entries,
            // the opposite of trValues_BeforePrint.
            var row = GetCurrentRow() as TransferOrderDataSourceItemRow;
            var tr = sender as XRTableRow;
            if (row == null || tr == null)
                return;
            var cellCount = tr.Cells.Count;
            if (cellCount > 0) {
                var firstCell = tr.Cells[0];
                var latestCell = tr.Cells[cellCount - 1];
                // Borders are OR-ed in so the outer left and right edges are added without losing
                // sides already set on those cells.
                firstCell.Borders = firstCell.Borders | BorderSide.Left;
                latestCell.Borders |= BorderSide.Right;
            }
            tr.Visible = row.IsHeader;
        }

        private void trValues_BeforePrint(object sender, CancelEventArgs e) {
            var row = GetCurrentRow() as TransferOrderDataSourceItemRow;
            var rrValues = sender as XRTableRow;
            if (row == null || rrValues == null)
                return;
            rrValues.Visible = !row.IsHeader;
        }

        private void rtHeaderName_BeforePrint(object sender, CancelEventArgs e) {
            var row = GetCurrentRow() as TransferOrderDataSourceItemRow;
            var rtHeaderDescription = sender as XRRichText;
            if (row == null || rtHeaderDescription == null)
                return;

            // The cast to object makes this a reference comparison. When the current row is the
            // same object as the previous one, the top padding is 10 instead of 30; left and right
            // stay 4 and bottom stays 8.
            if ((object)row == GetPreviousRow())
                rtHeaderDescription.Padding = new PaddingInfo(4, 4, 10, 8);
            else
                rtHeaderDescription.Padding = new PaddingInfo(4, 4, 30, 8);
        }

        private void xrTableCellNumber_BeforePrint(object sender, CancelEventArgs e) {
            var cel = sender as XRTableCell;

            if (cel == null) {
                return;
            }

            // The width is set back to 34 each time the cell prints.
            cel.Width = 34;
        }
    }
}
