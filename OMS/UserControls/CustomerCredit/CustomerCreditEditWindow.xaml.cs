using OMS.View.Core.UserControls.Base;

namespace OMS.UserControls.CustomerCredit;

/// <summary>
/// Interaction logic for CustomerCreditEditWindow.xaml
/// </summary>
public partial class CustomerCreditEditWindow : BaseChildControl
{
    public CustomerCreditEditWindow()
    {
        InitializeComponent();
    }
}
