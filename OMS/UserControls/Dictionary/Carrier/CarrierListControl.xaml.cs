using OMS.View.Core.UserControls.Base;

namespace OMS.UserControls.Dictionary.Carrier;

/// <summary>
/// Interaction logic for CarrierListControl.xaml
/// </summary>
public partial class CarrierListControl : BaseChildControl
{
    public CarrierListControl()
    {
        InitializeComponent();
    }
}
