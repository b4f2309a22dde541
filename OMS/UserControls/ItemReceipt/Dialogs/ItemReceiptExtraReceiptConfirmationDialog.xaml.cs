/*
 * Dialog content whose generic argument is object and which overrides nothing; its code-behind
 * only loads the XAML through InitializeComponent.
 */
using OMS.View.Core.Controls.Dialog;

namespace OMS.UserControls.ItemReceipt.Dialogs
{
    /// <summary>
    /// Interaction logic for ItemReceiptExtraReceiptConfirmationDialog.xaml
    /// </summary>
    public partial class ItemReceiptExtraReceiptConfirmationDialog : BaseDialogContent<object>
    {
        public ItemReceiptExtraReceiptConfirmationDialog()
        {
            InitializeComponent();
        }
    }
}
