/*
 * Code-behind for a child control derived from BaseChildControl; its constructor only calls
 * InitializeComponent to build the layout from markup.
 */
using System.Windows.Controls;
using OMS.Domain;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Invoice.Dialogs;

namespace OMS.UserControls.Invoice.Dialogs;

/// <summary>
/// Interaction logic for BulkApproveInvoicesControl.xaml
/// </summary>
public partial class BulkApproveInvoicesControl : BaseChildControl
{
    public BulkApproveInvoicesControl()
    {
        InitializeComponent();
    }
}
