/*
 * Dialog content whose code-behind only loads its XAML in the constructor, with no other logic.
 */
using OMS.View.Core.Controls.Dialog;

namespace OMS.UserControls.Orders.TransferOrder.Edit.Dialogs;

public partial class TransferOrderPalletReassignmentDialog : BaseDialogContent<object>
{
    public TransferOrderPalletReassignmentDialog()
    {
        InitializeComponent();
    }
}
