/*
 * Code-behind for a child control; the constructor only loads the layout defined in its markup.
 */
namespace OMS.UserControls.CartonCBMRules;

using OMS.View.Core.UserControls.Base;

/// <summary>
/// Interaction logic for CartonCBMRuleSelectorEditControl.xaml
/// </summary>
public partial class CartonCBMRuleSelectorEditControl : BaseChildControl
{
    public CartonCBMRuleSelectorEditControl()
    {
        InitializeComponent();
    }
}
