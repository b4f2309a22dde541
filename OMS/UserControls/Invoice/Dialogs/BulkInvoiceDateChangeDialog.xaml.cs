/*
 * Code-behind for a dialog content taking a plain object parameter; the constructor only loads
 * markup.
 */
using OMS.View.Core.Controls.Dialog;

namespace OMS.UserControls.Invoice.Dialogs;

/// <summary>
/// Interaction logic for BulkInvoiceDateChangeDialog.xaml
/// </summary>
public partial class BulkInvoiceDateChangeDialog : BaseDialogContent<object>
{
    public BulkInvoiceDateChangeDialog()
    {
        InitializeComponent();
    }
}
