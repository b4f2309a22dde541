/*
 * Code-behind for the sale order's quote requests tab; construction only loads the layout declared
 * in its XAML.
 */
using System.Windows.Controls;

namespace OMS.UserControls.Orders.SaleOrder.SaleOrderControlAggregators.Tabs
{
    /// <summary>
    /// Interaction logic for QuoteRequestsTab.xaml
    /// </summary>
    public partial class QuoteRequestsTab : UserControl
    {
        public QuoteRequestsTab()
        {
            InitializeComponent();
        }
    }
}
