/*
 * Code-behind for the sale order related-items control; its constructor only loads the markup and
 * adds no further logic.
 */
using System.Windows.Controls;

namespace OMS.UserControls.Orders.SaleOrder.AdditionalInfo
{
    /// <summary>
    /// Interaction logic for SaleOrderRelatedItemsControl.xaml
    /// </summary>
    public partial class SaleOrderRelatedItemsControl : UserControl
    {
        public SaleOrderRelatedItemsControl()
        {
            InitializeComponent();
        }
    }
}
