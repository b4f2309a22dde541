/*
 * Code-behind for a XAML user control whose content is defined entirely in markup.
 */
using System.Windows.Controls;

namespace OMS.UserControls.Orders.SaleOrder.PointOfSale
{
    public partial class PointOfSaleDashboardControl : UserControl
    {
        public PointOfSaleDashboardControl()
        {
            InitializeComponent();
        }
    }
}
