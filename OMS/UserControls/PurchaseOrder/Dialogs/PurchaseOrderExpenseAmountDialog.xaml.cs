/*
 * Code-behind that only builds its XAML-declared content in the constructor and adds nothing
 * beyond that.
 */
using OMS.Shared.Common;
using System.Windows;
using System.Windows.Controls;

namespace OMS.UserControls.PurchaseOrder.Dialogs;

/// <summary>
/// Interaction logic for PurchaseOrderExpenseAmountDialog.xaml
/// </summary>
public partial class PurchaseOrderExpenseAmountDialog
{
    public PurchaseOrderExpenseAmountDialog()
    {
        InitializeComponent();
    }
}
