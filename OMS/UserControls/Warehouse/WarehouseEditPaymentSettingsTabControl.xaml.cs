/*
 * Only calls InitializeComponent when constructed, creating the elements declared in the matching
 * XAML file; no further behaviour lives here.
 */
using System.Windows.Controls;

namespace OMS.UserControls.Warehouse
{
    /// <summary>
    /// Interaction logic for WarehouseEditPaymentSettingsTabControl.xaml
    /// </summary>
    public partial class WarehouseEditPaymentSettingsTabControl : UserControl
    {
        public WarehouseEditPaymentSettingsTabControl()
        {
            InitializeComponent();
        }
    }
}
