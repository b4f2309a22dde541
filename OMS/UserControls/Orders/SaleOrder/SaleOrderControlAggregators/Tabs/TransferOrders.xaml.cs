/*
 * Code-behind for the sale order's transfer orders tab; construction only loads the layout
 * declared in its XAML.
 */
using System.Windows.Controls;

namespace OMS.UserControls.Orders.SaleOrder.SaleOrderControlAggregators.Tabs
{
    /// <summary>
    /// Interaction logic for TransferOrders.xaml
    /// </summary>
    public partial class TransferOrders : UserControl
    {
        public TransferOrders()
        {
            InitializeComponent();
        }
    }
}
