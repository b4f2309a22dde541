/*
 * Code-behind for the customer credit cards tab in the point-of-sale dialogs; it only loads its
 * XAML.
 */
using System.Windows.Controls;

namespace OMS.UserControls.Orders.SaleOrder.PointOfSale.Dialogs.PosCustomerTabs
{
    /// <summary>
    /// Interaction logic for PosCustomerCreditCardsTabControl.xaml
    /// </summary>
    public partial class PosCustomerCreditCardsTabControl : UserControl
    {
        public PosCustomerCreditCardsTabControl()
        {
            InitializeComponent();
        }
    }
}
