/*
 * Child control code-behind whose constructor only runs InitializeComponent to build the
 * markup-defined view.
 */
namespace OMS.UserControls.CommissionSettings;

using OMS.View.Core.UserControls.Base;

/// <summary>
/// Interaction logic for CommissionSettingsRulesWindow.xaml
/// </summary>
public partial class CommissionSettingsRulesWindow : BaseChildControl
{
    public CommissionSettingsRulesWindow()
    {
        InitializeComponent();
    }
}
