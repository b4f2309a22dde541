using OMS.View.Core.UserControls.Base;

namespace OMS.UserControls.Address;

/// <summary>
/// Dialog view of a new customer ship-to address (ShippingAddressEditViewModel).
/// </summary>
public partial class ShippingAddressEditControl : BaseChildControl
{
    public ShippingAddressEditControl()
    {
        InitializeComponent();
    }
}
