namespace OMS.ViewModels.ItemReceipt.Edit.DetailedPanels
{
    // The views a receipt panel tells about the receipt's changes, which the panel finds in its
    // ViewParams.

    /// <summary>
    /// ViewParams keys of the views to tell about a change: the view showing the receipt, and the
    /// view it was opened from.
    /// </summary>
    public static class Constants
    {
        public const string CurrentView = "CurrentView";

        public const string PreviousView = "PreviousView";
    }

    /// <summary>
    /// What happened to a receipt.
    /// </summary>
    public enum ItemReceiptResponseAction
    {
        Delete = 0,
        EditDraft = 1
    }

    /// <summary>
    /// A view that is told about changes of what it shows.
    /// </summary>
    public interface IDynamicView
    {
        void Notify(ItemReceiptResponseAction action, long? id = null, string consumer = null, object obj = null);
    }

    /// <summary>
    /// How the receipt editor shows its receipt.
    /// </summary>
    public enum ItemReceiptViewModelMode
    {
        Edit = 0,
        Draft = 1
    }

    /// <summary>
    /// The receipt editor as panels switch its mode and reload it.
    /// </summary>
    public interface IItemReceiptEditViewModel
    {
        void SetViewMode(ItemReceiptViewModelMode mode);

        System.Threading.Tasks.Task Initialize();
    }
}
