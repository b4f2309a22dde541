/*
 * Code-behind for a XAML user control whose content is defined entirely in markup.
 */
using System.Windows.Controls;

namespace OMS.UserControls.Orders.SaleOrder.PointOfSale
{
    public partial class LoadOrdersTab : UserControl
    {
        public LoadOrdersTab()
        {
            InitializeComponent();
        }
    }
}
