/*
 * Code-behind that only loads its XAML layout and adds no logic of its own.
 */
using OMS.View.Core.UserControls.Base;

namespace OMS.UserControls.CustomerCredit.Dialogs;

/// <summary>
/// Interaction logic for CustomerCreditPrintDialogControl.xaml
/// </summary>
public partial class CustomerCreditPrintDialogControl : BaseChildControl
{
    public CustomerCreditPrintDialogControl()
    {
        // Elements named in the markup exist only after this call returns.
        InitializeComponent();
    }
}
