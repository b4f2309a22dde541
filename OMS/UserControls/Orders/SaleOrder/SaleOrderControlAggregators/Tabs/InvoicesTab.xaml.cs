/*
 * Code-behind for the sale order's invoices tab; construction only loads the layout declared in
 * its XAML.
 */
using System.Windows.Controls;

namespace OMS.UserControls.Orders.SaleOrder.SaleOrderControlAggregators.Tabs
{
    /// <summary>
    /// Interaction logic for InvoicesTab.xaml
    /// </summary>
    public partial class InvoicesTab : UserControl
    {
        public InvoicesTab()
        {
            InitializeComponent();
        }
    }
}
