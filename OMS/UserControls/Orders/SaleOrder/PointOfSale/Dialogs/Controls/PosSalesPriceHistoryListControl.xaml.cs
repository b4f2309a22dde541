/*
 * Code-behind for a point-of-sale sales price history list control; it only loads its XAML, which
 * holds all behaviour.
 */
using System.Windows.Controls;

namespace OMS.UserControls.Orders.SaleOrder.PointOfSale.Dialogs.Controls
{
    /// <summary>
    /// Interaction logic for PosSalesPriceHistoryListControl.xaml
    /// </summary>
    public partial class PosSalesPriceHistoryListControl : UserControl
    {
        public PosSalesPriceHistoryListControl()
        {
            InitializeComponent();
        }
    }
}
