/*
 * Code-behind for a dialog whose content takes a plain object parameter; the constructor only
 * loads the XAML markup.
 */
using System.Windows.Controls;
using OMS.View.Core.Controls.Dialog;

namespace OMS.UserControls.InventoryCount;

/// <summary>
/// Interaction logic for CreateInventoryCountFromRequestsDialog.xaml
/// </summary>
public partial class CreateInventoryCountFromRequestsDialog : BaseDialogContent<object>
{
    public CreateInventoryCountFromRequestsDialog()
    {
        InitializeComponent();
    }
}
