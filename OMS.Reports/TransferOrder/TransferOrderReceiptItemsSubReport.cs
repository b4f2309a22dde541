/*
 * Prepares the receipt items subreport just before printing. HideDiscount is handed, together with
 * the discount label, to TryHideControls, and the quantity column's header caption is set from
 * QtyName. Both properties should therefore be assigned before the report prints.
 */
namespace OMS.Reports.TransferOrder {
    using System.ComponentModel;
    using DevExpress.XtraReports.UI;
    using OMS.Reports.Core.Extensions;

    public partial class TransferOrderReceiptItemsSubReport : DevExpress.XtraReports.UI.XtraReport {
        public bool HideDiscount { get; set; }
        public string QtyName { get; set; }
     
        public TransferOrderReceiptItemsSubReport() {
            InitializeComponent();
        }

        protected override void OnBeforePrint(CancelEventArgs e) {
            base.OnBeforePrint(e);
            HideOrderControlsMethods.TryHideControls(HideDiscount, lblDiscountInfo);

            this.xrMainTable.BeginInit();
            foreach (var cell in this.xrMainTable.Rows) {
                var row = cell as XRTableRow;
                if (row == null)
                    continue;
            }

            this.xrMainTable.EndInit();

            this.tItemsHeader.BeginInit();
            // No fallback caption is applied here when QtyName is unset.
            tcQtyTitle.Text = QtyName;
            foreach (var cell in this.tItemsHeader.Rows) {
                var row = cell as XRTableRow;
                if (row == null)
                    continue;
                
            }
            this.tItemsHeader.EndInit();
        }
    }
}
