/*
 * Code-behind for the sale order's bills tab; it only builds the layout declared in its XAML.
 */
using System.Windows.Controls;

namespace OMS.UserControls.Orders.SaleOrder.SaleOrderControlAggregators.Tabs
{
    /// <summary>
    /// Interaction logic for BillsTab.xaml
    /// </summary>
    public partial class BillsTab : UserControl
    {
        public BillsTab()
        {
            InitializeComponent();
        }
    }
}
