/*
 * Code-behind for the sale order's items tab; it only builds the layout declared in its XAML.
 */
using System.Windows.Controls;

namespace OMS.UserControls.Orders.SaleOrder.SaleOrderControlAggregators.Tabs
{
    /// <summary>
    /// Interaction logic for ItemsTab.xaml
    /// </summary>
    public partial class ItemsTab : UserControl
    {
        public ItemsTab()
        {
            InitializeComponent();
        }
    }
}
