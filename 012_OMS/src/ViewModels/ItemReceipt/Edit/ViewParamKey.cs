namespace OMS.ViewModels.ItemReceipt.Edit
{
    // Read by the code, not declared in the first commit.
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
