using System.Windows.Controls;

namespace OMS.UserControls.Orders.SaleOrder.SaleOrderControlAggregators.Tabs
{
    /// <summary>
    /// Interaction logic for InfoTab.xaml
    /// </summary>
    public partial class InfoTab : UserControl
    {
        /// <summary>
        /// A tab view for the order's info; only sets up its XAML.
        /// </summary>
        public InfoTab()
        {
            InitializeComponent();
        }
    }
}
