using OMS.View.Core.UserControls.Base;

namespace OMS.UserControls.Dictionary.CustomerType;

/// <summary>
/// Interaction logic for CustomerTypeListControl.xaml
/// </summary>
public partial class CustomerTypeListControl : BaseChildControl
{
    public CustomerTypeListControl()
    {
        InitializeComponent();
    }
}
