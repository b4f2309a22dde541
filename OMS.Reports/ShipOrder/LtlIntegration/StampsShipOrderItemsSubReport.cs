/*
 * Lays out an items subreport whose columns are switched on or off by form-builder flags. Before
 * printing, it strips hidden cells from every row of the body table, fills the header captions
 * from the same settings, then strips the matching title cells from the header table so both
 * tables keep the same columns. Every step reads FormBuilderFields. Two BeforePrint handlers then
 * size rich text and clear the last title border as rows print.
 */
namespace OMS.Reports.ShipOrder.LtlIntegration
{
    using System.CodeDom.Compiler;
    using System.ComponentModel;
    using DevExpress.XtraReports.UI;
    using OMS.Reports.Core.Extensions;
    using OMS.Reports.DataSources.ShipOrderReport.LtlIntegration;

    public partial class StampsShipOrderItemsSubReport : XtraReport
    {
        public StampsShipOrderItemsSubReport()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Holds the column visibility flags and header captions that OnBeforePrint reads
        /// throughout, so it needs to be assigned before the report prints.
        /// </summary>
        public StampsShipOrderFormBuilderDataSourceRow FormBuilderFields { get; set; }

        protected override void OnBeforePrint(CancelEventArgs e)
        {
            base.OnBeforePrint(e);

            this.SetHebrew();

            // BeginInit and EndInit bracket the deletions so the table handles all removals as one
            // batch.
            this.xrMainTable.BeginInit();
            foreach (var row in this.xrMainTable.Rows)
            {
                if (!(row is XRTableRow trxb))
                    continue;

                // The name column stays when either the item or the SKU column is wanted, and goes
                // only when both flags are false.
                if (!this.FormBuilderFields.ShowItemColumn && !this.FormBuilderFields.ShowSkuColumn)
                    trxb.DeleteCell(this.xrTableCellItemName);

                if (!this.FormBuilderFields.ShowDescriptionColumn)
                    trxb.DeleteCell(this.xrTableCellDescription);

                if (!this.FormBuilderFields.ShowManufacturerPartNumberColumn)
                    trxb.DeleteCell(this.xrTableCellManufacturerPartNumber);

                if (!this.FormBuilderFields.ShowManufacturerPartNumberColumn)
                    trxb.DeleteCell(this.xrTableCellManufacturerPartNumber);

                if (!this.FormBuilderFields.ShowQtyColumn)
                    trxb.DeleteCell(this.xrTableCellQty);

                if (!this.FormBuilderFields.ShowLocationColumn)
                    trxb.DeleteCell(this.xrTableCellLocation);
            }
            this.xrMainTable.EndInit();

            // Chooses the caption for the shared name column, for example SkuName when
            // ShowItemColumn is false and ShowSkuColumn is true. Captions are assigned before the
            // header deletions below, so a title cell may get text and then be removed.
            this.xrTableCellItemNameTitle.Text = this.FormBuilderFields.ShowItemColumn ? this.FormBuilderFields.ItemName : this.FormBuilderFields.SkuName;
            this.xrTableCellDescriptionTitle.Text = this.FormBuilderFields.DescriptionName;
            this.xrTableCellManufacturerPartNumberTitle.Text = this.FormBuilderFields.ManufacturerPartNumberName;
            this.xrTableCellQtyTitle.Text = this.FormBuilderFields.QtyName;
            this.xrTableCellLocationTitle.Text = this.FormBuilderFields.LocationName;

            // Applies the same conditions to the header table, so each title cell goes exactly
            // when its body column does.
            this.xrHeaderTable.BeginInit();
            foreach (var row in this.xrHeaderTable.Rows)
            {
                if (!(row is XRTableRow trxb))
                    continue;

                if (!this.FormBuilderFields.ShowItemColumn && !this.FormBuilderFields.ShowSkuColumn)
                    trxb.DeleteCell(this.xrTableCellItemNameTitle);

                if (!this.FormBuilderFields.ShowDescriptionColumn)
                    trxb.DeleteCell(this.xrTableCellDescriptionTitle);

                if (!this.FormBuilderFields.ShowManufacturerPartNumberColumn)
                    trxb.DeleteCell(this.xrTableCellManufacturerPartNumberTitle);

                if (!this.FormBuilderFields.ShowManufacturerPartNumberColumn)
                    trxb.DeleteCell(this.xrTableCellManufacturerPartNumberTitle);

                if (!this.FormBuilderFields.ShowQtyColumn)
                    trxb.DeleteCell(this.xrTableCellQtyTitle);

                if (!this.FormBuilderFields.ShowLocationColumn)
                    trxb.DeleteCell(this.xrTableCellLocationTitle);
            }
            this.xrHeaderTable.EndInit();
        }

        private void rtQty_BeforePrint(object sender, CancelEventArgs e)
        {
            // Resizes only when a StampsShipOrderDataSourceRow is current and the rich text sits
            // in a table cell; it then stretches the control to that cell's width.
            var row = this.GetCurrentRow() as StampsShipOrderDataSourceRow;
            if (row == null)
                return;

            if (!(sender is XRRichText rich))
                return;

            if (!(rich.Parent is XRTableCell parent))
                return;

            rich.Width = parent.Width;
        }

        private void trTitles_BeforePrint(object sender, CancelEventArgs e)
        {
            if (!(sender is XRTableRow table))
                return;

            // The count is taken when the row prints, so it targets whichever cell is last then,
            // not a fixed cell.
            int cellsCount = table.Cells.Count;

            if (cellsCount <= 0)
                return;

            table.Cells[cellsCount - 1].Borders = DevExpress.XtraPrinting.BorderSide.None;
        }
    }
}
