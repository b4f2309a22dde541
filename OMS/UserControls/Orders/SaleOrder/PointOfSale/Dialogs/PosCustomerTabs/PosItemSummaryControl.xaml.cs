/*
 * Code-behind for a point-of-sale item summary control; all behaviour comes from its XAML.
 */
using System.Windows.Controls;

namespace OMS.UserControls.Orders.SaleOrder.PointOfSale.Dialogs.PosCustomerTabs
{
    /// <summary>
    /// Interaction logic for PosItemSummaryControl.xaml
    /// </summary>
    public partial class PosItemSummaryControl : UserControl
    {
        public PosItemSummaryControl()
        {
            InitializeComponent();
        }
    }
}
