/*
 * Code-behind for the sale order's transfer request tab; construction only loads the layout
 * declared in its XAML.
 */
using System.Windows.Controls;

namespace OMS.UserControls.Orders.SaleOrder.SaleOrderControlAggregators.Tabs
{
    /// <summary>
    /// Interaction logic for TransferRequest.xaml
    /// </summary>
    public partial class TransferRequest : UserControl
    {
        public TransferRequest()
        {
            InitializeComponent();
        }
    }
}
