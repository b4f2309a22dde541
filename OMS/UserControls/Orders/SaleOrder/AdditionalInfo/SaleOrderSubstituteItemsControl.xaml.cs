/*
 * Code-behind for the sale order substitute-items control; its constructor only loads the markup
 * and adds no further logic.
 */
using System.Windows.Controls;

namespace OMS.UserControls.Orders.SaleOrder.AdditionalInfo
{
    /// <summary>
    /// Interaction logic for SaleOrderSubstituteItemsControl.xaml
    /// </summary>
    public partial class SaleOrderSubstituteItemsControl : UserControl
    {
        public SaleOrderSubstituteItemsControl()
        {
            InitializeComponent();
        }
    }
}
