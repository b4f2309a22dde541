using OMS.View.Core.UserControls.Base;

namespace OMS.UserControls.Dictionary.Carrier;

/// <summary>
/// Interaction logic for CarrierEditControl.xaml
/// </summary>
public partial class CarrierEditControl : BaseChildControl
{
    public CarrierEditControl()
    {
        InitializeComponent();
    }
}
