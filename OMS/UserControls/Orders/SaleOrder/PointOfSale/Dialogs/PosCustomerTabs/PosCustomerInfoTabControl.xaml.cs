/*
 * Code-behind for the customer info tab in the point-of-sale dialogs; it only loads its XAML.
 */
using System.Windows.Controls;

namespace OMS.UserControls.Orders.SaleOrder.PointOfSale.Dialogs.PosCustomerTabs
{
    /// <summary>
    /// Interaction logic for PosCustomerInfoTabControl.xaml
    /// </summary>
    public partial class PosCustomerInfoTabControl : UserControl
    {
        public PosCustomerInfoTabControl()
        {
            InitializeComponent();
        }
    }
}
