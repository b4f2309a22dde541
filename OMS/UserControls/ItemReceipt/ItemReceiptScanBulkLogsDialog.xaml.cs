using OMS.View.Core.Controls.Dialog;

namespace OMS.UserControls.ItemReceipt
{
    /// <summary>
    /// The logs of the pallets received in bulk into the receipt, opened from the receipt scan.
    /// </summary>
    public partial class ItemReceiptScanBulkLogsDialog : BaseDialogContent<object>
    {
        public ItemReceiptScanBulkLogsDialog()
        {
            InitializeComponent();
        }
    }
}
