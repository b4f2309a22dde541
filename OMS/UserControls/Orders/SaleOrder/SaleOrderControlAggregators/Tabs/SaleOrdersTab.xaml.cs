/*
 * Code-behind for the sale order's linked sale orders tab; construction only loads the layout
 * declared in XAML.
 */
using System.Windows.Controls;

namespace OMS.UserControls.Orders.SaleOrder.SaleOrderControlAggregators.Tabs
{
    /// <summary>
    /// Interaction logic for SaleOrdersTab.xaml
    /// </summary>
    public partial class SaleOrdersTab : UserControl
    {
        public SaleOrdersTab()
        {
            InitializeComponent();
        }
    }
}
