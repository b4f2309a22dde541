using OMS.View.Core.UserControls.Base;

namespace OMS.UserControls.Dictionary.CustomerType;

/// <summary>
/// Interaction logic for CustomerTypeEditWindow.xaml
/// </summary>
public partial class CustomerTypeEditWindow : BaseChildControl
{
    public CustomerTypeEditWindow()
    {
        InitializeComponent();
    }
}
