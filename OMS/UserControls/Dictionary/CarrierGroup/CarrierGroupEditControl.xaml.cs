/*
 * Carrier group edit view whose code only loads its XAML layout.
 */
namespace OMS.UserControls.Dictionary.CarrierGroup;

public partial class CarrierGroupEditControl
{
    public CarrierGroupEditControl()
    {
        InitializeComponent();
    }
}
