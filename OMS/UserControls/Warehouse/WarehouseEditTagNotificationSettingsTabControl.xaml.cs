/*
 * Code-behind for a UserControl: construction loads the XAML that defines its visual layout.
 */
using System.Windows.Controls;

namespace OMS.UserControls.Warehouse;

public partial class WarehouseEditTagNotificationSettingsTabControl : UserControl
{
    public WarehouseEditTagNotificationSettingsTabControl()
    {
        InitializeComponent();
    }
}
