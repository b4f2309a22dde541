/*
 * Code-behind for this tab control that only builds its layout from the XAML through
 * InitializeComponent; it adds no logic of its own.
 */
using System.Windows.Controls;

namespace OMS.UserControls.Warehouse
{
    /// <summary>
    /// Interaction logic for WarehouseEditCashRegisterSettingsTabControl.xaml
    /// </summary>
    public partial class WarehouseEditCashRegisterSettingsTabControl : UserControl
    {
        public WarehouseEditCashRegisterSettingsTabControl()
        {
            InitializeComponent();
        }
    }
}
