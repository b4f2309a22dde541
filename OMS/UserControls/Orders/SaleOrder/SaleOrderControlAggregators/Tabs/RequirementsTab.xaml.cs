/*
 * Code-behind for the sale order's requirements tab; construction only loads the layout declared
 * in its XAML.
 */
using System.Windows.Controls;

namespace OMS.UserControls.Orders.SaleOrder.SaleOrderControlAggregators.Tabs
{
    /// <summary>
    /// Interaction logic for RequirementsTab.xaml
    /// </summary>
    public partial class RequirementsTab : UserControl
    {
        public RequirementsTab()
        {
            InitializeComponent();
        }
    }
}
