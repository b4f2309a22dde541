namespace OMS.ViewModels.ItemReceipt.Edit
{
    /// <summary>
    /// Keys of the ViewParams the receipt scan hands the scan log views it opens.
    /// </summary>
    public static class ViewParamKey
    {
        public const string ItemReceiptId = "ItemReceiptId";

        public const string ScanLogSelectedSearchTerm = "ScanLogSelectedSearchTerm";

        public const string ScanLogSelectedReceiptId = "ScanLogSelectedReceiptId";
    }
}
