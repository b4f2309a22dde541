/*
 * Code-behind for the status control; it builds its XAML content immediately in the constructor
 * and adds no other behavior.
 */
using System.Windows.Controls;

namespace OMS.UserControls.Orders.SaleOrder
{
    /// <summary>
    /// Interaction logic for SaleOrderStatusControl.xaml
    /// </summary>
    public partial class SaleOrderStatusControl : UserControl
    {
        public SaleOrderStatusControl()
        {
            InitializeComponent();
        }
    }
}
