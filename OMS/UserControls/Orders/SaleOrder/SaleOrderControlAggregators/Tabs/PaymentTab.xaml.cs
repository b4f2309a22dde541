/*
 * Code-behind for the sale order's payment tab; it only builds the layout declared in its XAML.
 */
using System.Windows.Controls;

namespace OMS.UserControls.Orders.SaleOrder.SaleOrderControlAggregators.Tabs
{
    /// <summary>
    /// Interaction logic for PaymentTab.xaml
    /// </summary>
    public partial class PaymentTab : UserControl
    {
        public PaymentTab()
        {
            InitializeComponent();
        }
    }
}
