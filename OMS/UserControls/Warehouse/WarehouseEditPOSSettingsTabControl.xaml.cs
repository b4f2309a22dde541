/*
 * A code-behind that loads the XAML layout in its constructor and contains nothing else, so all
 * content comes from markup.
 */
using System.Windows.Controls;

namespace OMS.UserControls.Warehouse
{
    /// <summary>
    /// Interaction logic for WarehouseEditPOSSettingsTabControl.xaml
    /// </summary>
    public partial class WarehouseEditPOSSettingsTabControl : UserControl
    {
        public WarehouseEditPOSSettingsTabControl()
        {
            InitializeComponent();
        }
    }
}
