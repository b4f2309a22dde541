/*
 * Code-behind for the sale order's ship orders tab; construction only loads the layout declared in
 * its XAML.
 */
using System.Windows.Controls;

namespace OMS.UserControls.Orders.SaleOrder.SaleOrderControlAggregators.Tabs
{
    /// <summary>
    /// Interaction logic for ShipOrdersTab.xaml
    /// </summary>
    public partial class ShipOrdersTab : UserControl
    {
        public ShipOrdersTab()
        {
            InitializeComponent();
        }
    }
}
