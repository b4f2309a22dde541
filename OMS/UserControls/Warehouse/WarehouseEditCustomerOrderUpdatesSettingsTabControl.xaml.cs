/*
 * The class body does nothing but load the control's XAML layout in the constructor, so any
 * behaviour it has comes from the markup.
 */
using System.Windows.Controls;

namespace OMS.UserControls.Warehouse
{
    /// <summary>
    /// Interaction logic for WarehouseEditCustomerOrderUpdatesSettingsTabControl.xaml
    /// </summary>
    public partial class WarehouseEditCustomerOrderUpdatesSettingsTabControl : UserControl
    {
        public WarehouseEditCustomerOrderUpdatesSettingsTabControl()
        {
            InitializeComponent();
        }
    }
}
