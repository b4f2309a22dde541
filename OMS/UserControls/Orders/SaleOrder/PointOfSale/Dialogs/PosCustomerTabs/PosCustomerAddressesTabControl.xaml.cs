/*
 * Code-behind for the customer addresses tab of the point-of-sale customer dialog; it only loads
 * its XAML.
 */
using System.Windows.Controls;

namespace OMS.UserControls.Orders.SaleOrder.PointOfSale.Dialogs.PosCustomerTabs
{
    /// <summary>
    /// Interaction logic for PosCustomerAddressesTabControl.xaml
    /// </summary>
    public partial class PosCustomerAddressesTabControl : UserControl
    {
        public PosCustomerAddressesTabControl()
        {
            InitializeComponent();
        }
    }
}
