namespace OMS.UserControls.CommissionSettings.Dialogs;

using OMS.View.Core.UserControls.Base;

/// <summary>
/// Interaction logic for EditCommissionRuleDialog.xaml
/// </summary>
public partial class EditCommissionRuleDialog : BaseChildControl
{
    /// <summary>
    /// Code-behind only loads the XAML; this dialog adds no behaviour of its own.
    /// </summary>
    public EditCommissionRuleDialog()
    {
        InitializeComponent();
    }
}
