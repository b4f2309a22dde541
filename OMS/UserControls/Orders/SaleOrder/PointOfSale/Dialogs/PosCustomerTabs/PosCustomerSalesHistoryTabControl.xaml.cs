/*
 * Code-behind for the customer sales history tab in the point-of-sale dialogs; it only loads its
 * XAML.
 */
using System.Windows.Controls;

namespace OMS.UserControls.Orders.SaleOrder.PointOfSale.Dialogs.PosCustomerTabs
{
    /// <summary>
    /// Interaction logic for PosCustomerSalesHistoryTabControl.xaml
    /// </summary>
    public partial class PosCustomerSalesHistoryTabControl : UserControl
    {
        public PosCustomerSalesHistoryTabControl()
        {
            InitializeComponent();
        }
    }
}
