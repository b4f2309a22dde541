/*
 * Dialog content based on BaseDialogContent<object> whose code-behind only loads its XAML markup
 * and adds no behavior.
 */
using OMS.View.Core.Controls.Dialog;

namespace OMS.UserControls.Orders.TransferOrder.List;

/// <summary>
/// Interaction logic for CreatePoRequestFromTransferDialog.xaml
/// </summary>
public partial class CreatePoRequestFromTransferDialog : BaseDialogContent<object>
{
    public CreatePoRequestFromTransferDialog()
    {
        InitializeComponent();
    }
}
