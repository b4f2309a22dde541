using OMS.View.Core.UserControls.Base;

namespace OMS.UserControls.CustomerCredit;

/// <summary>
/// Interaction logic for CustomerCreditListControl.xaml
/// </summary>
public partial class CustomerCreditListControl : BaseChildControl
{
    public CustomerCreditListControl()
    {
        InitializeComponent();
    }
}
