/*
 * Prints a pick order's checklist items as a title table over a value table, using DevExpress
 * reporting controls loaded by name from an embedded layout resource when the report is
 * constructed. Before the report prints, the caller-set FormBuilderFields and HideUom decide which
 * columns stay, and matching cells are removed from both tables. The title texts are also taken
 * from FormBuilderFields. Both properties must be set before printing, since FormBuilderFields is
 * read without a null check. A handler on the title row then sets borders on whichever cells end
 * up first and last.
 */
using DevExpress.XtraReports;
using DevExpress.XtraReports.UI;
using OMS.Reports.DataSources.PickOrder;
using System.ComponentModel;

namespace OMS.Reports.PickOrder
{
    public class PickOrderLandscapeCheckListItemsSubReport : XtraReport
    {
        #region Public properties

        /// <summary>
        /// Gives the column visibility flags and the title texts; it is read on every
        /// OnBeforePrint, so it must be non-null by then.
        /// </summary>
        public PickOrderFormBuilderDataSourceRow FormBuilderFields
        {
            get;
            set;
        }

        /// <summary>
        /// When true, the unit-of-measure cell is removed from both the value table and the title
        /// table.
        /// </summary>
        public bool HideUom
        {
            get;
            set;
        }
        #endregion

        #region Default designer properties
        private TopMarginBand TopMargin;
        private BottomMarginBand BottomMargin;
        private DetailBand Detail;
        private GroupHeaderBand GroupHeader1;
        private XRTable xrHeaderTable;
        private XRTableRow trTitles;
        private XRTableCell xrTableCellItemNameTitle;
        private XRTableCell xrTableCellDescriptionTitle;
        private XRTableCell xrTableCellLotNumberTitle;
        private XRTableCell xrTableCellQtyTitle;
        private XRTableCell xrTableCellUomTitle;
        private XRTable xrMainTable;
        private XRTableRow trValues;
        private XRTableCell xrTableCellItemName;
        private XRTableCell xrTableCellDescription;
        private XRTableCell xrTableCellLotNumber;
        private XRTableCell xrTableCellQty;
        private XRTableCell xrTableCellUom;
        #endregion

        #region Constructors
        public PickOrderLandscapeCheckListItemsSubReport()
        {
            InitializeComponent();
        }
        #endregion

        #region Protected methods
        /// <summary>
        /// Removes the same columns from both tables so titles stay aligned with values; Qty is
        /// never removed. Example: ShowDescriptionColumn false and HideUom true leave Item, Lot and
        /// Qty.
        /// </summary>
        protected override void OnBeforePrint(CancelEventArgs e)
        {
            base.OnBeforePrint(e);

            // BeginInit and EndInit group the cell deletions into one table update instead of one
            // per removal.
            xrMainTable.BeginInit();

            foreach (var row in xrMainTable.Rows)
            {
                if (row is XRTableRow tableRow)
                {
                    if (!this.FormBuilderFields.ShowItemColumn)
                    {
                        tableRow.DeleteCell(this.xrTableCellItemName);
                    }

                    if (!this.FormBuilderFields.ShowDescriptionColumn)
                    {
                        tableRow.DeleteCell(this.xrTableCellDescription);
                    }

                    if (!this.FormBuilderFields.ShowLotNumberColumn)
                    {
                        tableRow.DeleteCell(this.xrTableCellLotNumber);
                    }

                    if (this.HideUom)
                    {
                        tableRow.DeleteCell(this.xrTableCellUom);
                    }
                }
            }

            xrMainTable.EndInit();

            xrHeaderTable.BeginInit();
            // Titles are set even for columns that are deleted just below; the Qty and UOM titles
            // keep their layout text.
            this.xrTableCellItemNameTitle.Text = this.FormBuilderFields.ItemName;
            this.xrTableCellDescriptionTitle.Text = this.FormBuilderFields.DescriptionName;
            this.xrTableCellLotNumberTitle.Text = this.FormBuilderFields.LotNumberName;

            foreach (var header in xrHeaderTable.Rows)
            {
                if (header is XRTableRow tableRow)
                {
                    if (!this.FormBuilderFields.ShowItemColumn)
                    {
                        tableRow.DeleteCell(this.xrTableCellItemNameTitle);
                    }

                    if (!this.FormBuilderFields.ShowDescriptionColumn)
                    {
                        tableRow.DeleteCell(this.xrTableCellDescriptionTitle);
                    }

                    if (!this.FormBuilderFields.ShowLotNumberColumn)
                    {
                        tableRow.DeleteCell(this.xrTableCellLotNumberTitle);
                    }

                    if (this.HideUom)
                    {
                        tableRow.DeleteCell(this.xrTableCellUomTitle);
                    }
                }
            }

            xrHeaderTable.EndInit();
        }
        #endregion

        #region Event handlers
        /// <summary>
        /// Which cells are first and last depends on earlier deletions, so they are found by index
        /// at print time. The first cell keeps only a right border and the last gets none. Example:
        /// with Item hidden, Description becomes cell 0. The handler does nothing unless the
        /// current row is a PickOrderCheckListDataSourceItemRow and the sender is a table row.
        /// </summary>
        private void trTitles_BeforePrint(object sender, CancelEventArgs e)
        {
            if (this.GetCurrentRow() is not PickOrderCheckListDataSourceItemRow row
                || sender is not XRTableRow tableRow)
            {
                return;
            }

            var cells = tableRow.Cells;
            var count = cells.Count;
            // Guards a row whose cells were all removed, where indexing would fail.
            if (count > 0)
            {
                var firstCell = tableRow.Cells[0];
                var lastCell = tableRow.Cells[count - 1];

                firstCell.Borders = DevExpress.XtraPrinting.BorderSide.Right;
                lastCell.Borders = DevExpress.XtraPrinting.BorderSide.None;
            }
        }
        #endregion

        #region Designer methods
        /// <summary>
        /// Each field is resolved by its control name in the embedded layout, so renaming a field
        /// or control requires changing both.
        /// </summary>
        private void InitializeComponent()
        {
            var initializer = new ReportInitializer(this, "OMS.Reports.PickOrder.PickOrderLandscapeCheckListItemsSubReport.vsrepx");

            this.TopMargin = initializer.GetControl<TopMarginBand>("TopMargin");
            this.BottomMargin = initializer.GetControl<BottomMarginBand>("BottomMargin");
            this.Detail = initializer.GetControl<DetailBand>("Detail");
            this.GroupHeader1 = initializer.GetControl<GroupHeaderBand>("GroupHeader1");
            this.xrHeaderTable = initializer.GetControl<XRTable>("xrHeaderTable");
            this.trTitles = initializer.GetControl<XRTableRow>("trTitles");
            this.xrTableCellItemNameTitle = initializer.GetControl<XRTableCell>("xrTableCellItemNameTitle");
            this.xrTableCellDescriptionTitle = initializer.GetControl<XRTableCell>("xrTableCellDescriptionTitle");
            this.xrTableCellLotNumberTitle = initializer.GetControl<XRTableCell>("xrTableCellLotNumberTitle");
            this.xrTableCellQtyTitle = initializer.GetControl<XRTableCell>("xrTableCellQtyTitle");
            this.xrTableCellUomTitle = initializer.GetControl<XRTableCell>("xrTableCellUomTitle");
            this.xrMainTable = initializer.GetControl<XRTable>("xrMainTable");
            this.trValues = initializer.GetControl<XRTableRow>("trValues");
            this.xrTableCellItemName = initializer.GetControl<XRTableCell>("xrTableCellItemName");
            this.xrTableCellDescription = initializer.GetControl<XRTableCell>("xrTableCellDescription");
            this.xrTableCellLotNumber = initializer.GetControl<XRTableCell>("xrTableCellLotNumber");
            this.xrTableCellQty = initializer.GetControl<XRTableCell>("xrTableCellQty");
            this.xrTableCellUom = initializer.GetControl<XRTableCell>("xrTableCellUom");
        }
        #endregion
    }
}
