/*
 * Code-behind for the vendors control; its constructor only loads the markup and adds no further
 * logic.
 */
using System.Windows.Controls;

namespace OMS.UserControls.Orders.SaleOrder.ComparePrices
{
    /// <summary>
    /// Interaction logic for VendorsControl.xaml
    /// </summary>
    public partial class VendorsControl : UserControl
    {
        public VendorsControl()
        {
            InitializeComponent();
        }
    }
}
