namespace OMS.ViewModels.ItemReceipt.Edit
{
    /// <summary>
    /// What the item receipt does when it opens, handed in through ViewParams under these names.
    /// </summary>
    public class QuickAddStartParams
    {
        /// <summary>
        /// Opens the upload of lot and serial numbers once the receipt is loaded.
        /// </summary>
        public bool OpenUploadSerialNumbersDialog { get; set; }
    }
}
