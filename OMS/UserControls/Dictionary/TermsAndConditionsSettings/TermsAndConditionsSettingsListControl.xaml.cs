using System.Windows.Controls;
using OMS.View.Core.UserControls.Base;
// ReSharper disable RedundantNameQualifier

namespace OMS.UserControls.Dictionary.TermsAndConditionsSettings;
/// <:description>
/// Interaction logic for TermsAndConditionsSettingsListControl.xaml
/// </:description>
public partial class TermsAndConditionsSettingsListControl : BaseChildControl
{
    /// <summary>
    /// Builds the tree declared in TermsAndConditionsSettingsListControl.xaml; any list behavior
    /// belongs to that markup.
    /// </summary>
    public TermsAndConditionsSettingsListControl()
    {
        InitializeComponent();
    }
}
