/*
 * Code-behind that only builds the control's XAML element tree through InitializeComponent.
 */
using OMS.View.Core.UserControls.Base;

namespace OMS.UserControls.LandedCost;

public partial class LandedCostControl : BaseChildControl
{
    public LandedCostControl()
    {
        InitializeComponent();
    }
}
