/*
 * Only loads the XAML layout when the control is constructed; there are no event handlers, fields
 * or other methods in this code-behind.
 */
using System.Windows.Controls;

namespace OMS.UserControls.Warehouse
{
    /// <summary>
    /// Interaction logic for WarehouseEditDropshipSettingsTabControl.xaml
    /// </summary>
    public partial class WarehouseEditDropshipSettingsTabControl : UserControl
    {
        public WarehouseEditDropshipSettingsTabControl()
        {
            InitializeComponent();
        }
    }
}
