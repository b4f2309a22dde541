namespace OMS.UserControls.ItemReceipt
{
    /// <summary>
    /// The scan logs of the receipt being scanned, opened from the receipt scan.
    /// </summary>
    public partial class ItemReceiptScanLogsWindow
    {
        public ItemReceiptScanLogsWindow()
        {
            InitializeComponent();
        }
    }
}
