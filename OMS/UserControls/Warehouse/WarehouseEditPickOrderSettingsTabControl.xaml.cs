/*
 * Constructs the control by loading its XAML through InitializeComponent; the code-behind declares
 * no handlers, state or additional members beyond that.
 */
using System.Windows.Controls;

namespace OMS.UserControls.Warehouse
{
    /// <summary>
    /// Interaction logic for WarehouseEditPickOrderSettingsTabControl.xaml
    /// </summary>
    public partial class WarehouseEditPickOrderSettingsTabControl : UserControl
    {
        public WarehouseEditPickOrderSettingsTabControl()
        {
            InitializeComponent();
        }
    }
}
