using System.Windows.Controls;

namespace OMS.UserControls.Orders.SaleOrder.SaleOrderControlAggregators.Tabs
{
    /// <summary>
    /// Interaction logic for CostTab.xaml
    /// </summary>
    public partial class CostTab : UserControl
    {
        /// <summary>
        /// A tab view for the order's costs; only sets up its XAML.
        /// </summary>
        public CostTab()
        {
            InitializeComponent();
        }
    }
}
