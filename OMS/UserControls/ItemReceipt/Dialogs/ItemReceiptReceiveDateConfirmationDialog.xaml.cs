/*
 * Dialog content typed with object as its parameter and no overrides; all the code-behind does is
 * build the XAML-declared elements.
 */
using OMS.View.Core.Controls.Dialog;

namespace OMS.UserControls.ItemReceipt.Dialogs
{
    /// <summary>
    /// Interaction logic for ItemReceiptReceiveDateConfirmationDialog.xaml
    /// </summary>
    public partial class ItemReceiptReceiveDateConfirmationDialog : BaseDialogContent<object>
    {
        public ItemReceiptReceiveDateConfirmationDialog()
        {
            InitializeComponent();
        }
    }
}
