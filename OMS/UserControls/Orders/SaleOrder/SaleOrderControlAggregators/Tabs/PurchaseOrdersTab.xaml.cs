/*
 * Code-behind for the sale order's purchase orders tab; construction only loads the layout
 * declared in its XAML.
 */
using System.Windows.Controls;

namespace OMS.UserControls.Orders.SaleOrder.SaleOrderControlAggregators.Tabs
{
    /// <summary>
    /// Interaction logic for PurchaseOrdersTab.xaml
    /// </summary>
    public partial class PurchaseOrdersTab : UserControl
    {
        public PurchaseOrdersTab()
        {
            InitializeComponent();
        }
    }
}
