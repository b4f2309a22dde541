/*
 * Code-behind for a point-of-sale list control of item vendor price history; all behaviour comes
 * from its XAML and bindings.
 */
using System.Windows.Controls;

namespace OMS.UserControls.Orders.SaleOrder.PointOfSale.Dialogs.Controls
{
    /// <summary>
    /// Interaction logic for PosItemVendorPriceHistoryListControl.xaml
    /// </summary>
    public partial class PosItemVendorPriceHistoryListControl : UserControl
    {
        public PosItemVendorPriceHistoryListControl()
        {
            InitializeComponent();
        }
    }
}
