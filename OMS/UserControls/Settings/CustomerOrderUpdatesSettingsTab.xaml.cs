/*
 * Code-behind for a settings tab that loads its layout from XAML markup.
 */
using System.Windows.Controls;

namespace OMS.UserControls.Settings;

public partial class CustomerOrderUpdatesSettingsTab : UserControl
{
    public CustomerOrderUpdatesSettingsTab()
    {
        this.InitializeComponent();
    }
}
