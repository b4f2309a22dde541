using System.Windows.Controls;

namespace OMS.UserControls.Customer;

public partial class CustomerContactEmailSettingsControl : UserControl
{
    /// <summary>
    /// Builds the tab content from XAML; the customer editor is its data context.
    /// </summary>
    public CustomerContactEmailSettingsControl()
    {
        InitializeComponent();
    }
}
