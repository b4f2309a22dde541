/*
 * Code-behind for a child control derived from BaseChildControl; its constructor just loads the
 * XAML markup.
 */
using OMS.View.Core.UserControls.Base;
using System.Windows.Controls;

namespace OMS.UserControls.Invoice.Dialogs;

/// <summary>
/// Interaction logic for BulkSaveInvoicesControl.xaml
/// </summary>
public partial class BulkSaveInvoicesControl : BaseChildControl
{
    public BulkSaveInvoicesControl()
    {
        InitializeComponent();
    }
}
