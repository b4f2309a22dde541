/*
 * Contains no logic beyond InitializeComponent, which builds the control from its XAML.
 */
using System.Windows.Controls;

namespace OMS.UserControls.Warehouse;

public partial class WarehouseEditShipOrderSettingsTabControl : UserControl
{
    public WarehouseEditShipOrderSettingsTabControl()
    {
        InitializeComponent();
    }
}
