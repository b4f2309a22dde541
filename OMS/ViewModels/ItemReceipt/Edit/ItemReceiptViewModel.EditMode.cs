using MireDex.Client.Utils;
using OMS.Models.Shared.Enums.ItemReceipt;
using OMS.ViewModels.ItemReceipt.Edit.DetailedPanels;

namespace OMS.ViewModels.ItemReceipt.Edit
{
    // The receipt as its convert-to-draft panel reads it.
    public partial class ItemReceiptViewModel : IItemReceiptEditViewModel
    {
        /// <summary>
        /// The receipt's view parameters, readable by its panels.
        /// </summary>
        public new ViewParams ViewParams => base.ViewParams;

        /// <summary>
        /// The editor shows a saved receipt.
        /// </summary>
        public bool IsEditForm => Model?.Id != null;

        /// <summary>
        /// Shows the receipt in the given mode; as a draft its status becomes Draft until it is
        /// reloaded.
        /// </summary>
        public void SetViewMode(ItemReceiptViewModelMode mode)
        {
            if (mode == ItemReceiptViewModelMode.Draft)
            {
                Status = ItemReceiptStatus.Draft;
            }
        }
    }
}
