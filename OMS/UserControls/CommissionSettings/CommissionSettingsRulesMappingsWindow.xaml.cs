/*
 * Code-behind for a child control; the constructor only loads the layout declared in its markup
 * file.
 */
namespace OMS.UserControls.CommissionSettings;

using OMS.View.Core.UserControls.Base;

/// <summary>
/// Interaction logic for CommissionSettingsRulesMappingsWindow.xaml
/// </summary>
public partial class CommissionSettingsRulesMappingsWindow : BaseChildControl
{
    public CommissionSettingsRulesMappingsWindow()
    {
        InitializeComponent();
    }
}
