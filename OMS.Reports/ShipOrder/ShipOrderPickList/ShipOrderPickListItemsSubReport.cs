/*
 * Prints a pick list items table whose columns are removed according to boolean settings assigned
 * before printing. OnBeforePrint runs one deletion routine on the body table and again on the
 * header table with the matching title cells, so titles and data stay aligned. When the item name
 * is hidden, the description's Text expression is rewritten so continuation rows are marked there
 * instead, and a flag keeps that rewrite from applying twice. SetHebrew is called last, once the
 * column set is final.
 */
namespace OMS.Reports.ShipOrder.ShipOrderPickList
{
    using DevExpress.XtraReports.UI;
    using OMS.Reports.Core;
    using OMS.Reports.Core.Extensions;
    using System.ComponentModel;
    using System.Linq;

    public partial class ShipOrderPickListItemsSubReport : XtraReport, IItemConfigurableReport
    {
        /// <summary>
        /// Set once the description expression has been wrapped, so a later OnBeforePrint does not
        /// nest the Iif a second time.
        /// </summary>
        private bool _continuationLabelOnDescription;

        public ShipOrderPickListItemsSubReport()
        {
            this.InitializeComponent();
        }

        public bool HideItemName { get; set; }
        public bool HideUom { get; set; }
        public bool UseCases { get; set; }
        public bool UseFreight { get; set; }
        public bool HideCases { get; set; }
        public bool HideBox { get; set; }
        public bool HidePallet { get; set; }

        protected override void OnBeforePrint(CancelEventArgs e)
        {
            base.OnBeforePrint(e);

            this.DeleteHiddenColumns(this.xrMainTable,
                this.xrTableCellItemName,
                this.xrTableCellUom,
                this.xrTableCellCases,
                this.xrTableCellBoxes,
                this.xrTableCellPallet);

            this.DeleteHiddenColumns(this.xrHeaderTable,
                this.xrTableCellItemNameTitle,
                this.xrTableCellUomTitle,
                this.xrTableCellCasesTitle,
                this.xrTableCellBoxesTitle,
                this.xrTableCellPalletTitle);

            if (this.HideItemName)
                this.MoveContinuationLabelToDescription();

            this.SetHebrew();
        }

        /// <summary>
        /// When the item name column is hidden, move the continuation text label to the description
        /// </summary>
        private void MoveContinuationLabelToDescription()
        {
            if (this._continuationLabelOnDescription)
                return;

            // First throws if the description cell has no Text expression binding, so that binding
            // is required.
            var expressionBinding = this.xrTableCellDescription.ExpressionBindings
                .First(x => x.PropertyName == "Text");

            // Wraps the existing expression: an expression E becomes Iif([IsContinuation],
            // FormatString('{0} (continued)', E), E). The doubled braces yield a literal {0}.
            expressionBinding.Expression = $"Iif([IsContinuation], FormatString('{{0}} (continued)', {expressionBinding.Expression}), {expressionBinding.Expression})";
            this._continuationLabelOnDescription = true;
        }

        /// <summary>
        /// Deletes specified table columns
        /// based on the given configuration.
        /// </summary>
        /// <param name="table">Table to delete output from</param>
        /// <param name="itemName">Item Name Cell</param>
        /// <param name="uom">Uom Cell</param>
        /// <param name="cases">Case Cell</param>
        /// <param name="boxes">Boxes Cell</param>
        /// <param name="pallet">Pallet Cell</param>
        private void DeleteHiddenColumns(XRTable table,
            XRTableCell itemName,
            XRTableCell uom,
            XRTableCell cases,
            XRTableCell boxes,
            XRTableCell pallet)
        {
            table.BeginInit();
            foreach (var row in table.Rows)
            {
                if (!(row is XRTableRow trxb))
                    continue;

                if (this.HideItemName)
                    trxb.DeleteCell(itemName);

                if (this.HideUom)
                    trxb.DeleteCell(uom);

                // Cases show only when UseCases is true and HideCases is false.
                if (!this.UseCases || this.HideCases)
                    trxb.DeleteCell(cases);

                // Without freight, boxes and pallet both go whatever HideBox and HidePallet say;
                // with freight, each is dropped by its own flag, so HideBox true and HidePallet
                // false removes only boxes.
                if (!this.UseFreight)
                {
                    trxb.DeleteCell(boxes);
                    trxb.DeleteCell(pallet);
                } else
                {
                    if (this.HideBox)
                        trxb.DeleteCell(boxes);

                    if (this.HidePallet)
                        trxb.DeleteCell(pallet);
                }
            }
            table.EndInit();
        }
    }
}
