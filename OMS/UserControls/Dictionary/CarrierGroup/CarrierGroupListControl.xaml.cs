/*
 * Carrier group list code-behind; all behaviour is in markup.
 */
namespace OMS.UserControls.Dictionary.CarrierGroup;

public partial class CarrierGroupListControl
{
    public CarrierGroupListControl()
    {
        InitializeComponent();
    }
}
