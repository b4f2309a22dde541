/*
 * Code-behind for the customer pricing settings tab in the point-of-sale dialogs; it only loads
 * its XAML.
 */
using System.Windows.Controls;

namespace OMS.UserControls.Orders.SaleOrder.PointOfSale.Dialogs.PosCustomerTabs
{
    /// <summary>
    /// Interaction logic for PosCustomerPricingSettingsTabControl.xaml
    /// </summary>
    public partial class PosCustomerPricingSettingsTabControl : UserControl
    {
        public PosCustomerPricingSettingsTabControl()
        {
            InitializeComponent();
        }
    }
}
