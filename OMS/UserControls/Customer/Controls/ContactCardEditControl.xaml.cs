using OMS.View.Core.UserControls.Base;

namespace OMS.UserControls.Customer.Controls;

/// <summary>
/// Interaction logic for ContactCardEditControl.xaml
/// </summary>
public partial class ContactCardEditControl : BaseChildControl
{
    public ContactCardEditControl()
    {
        InitializeComponent();
    }
}
