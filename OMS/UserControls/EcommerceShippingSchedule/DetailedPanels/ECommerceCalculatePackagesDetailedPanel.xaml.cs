/*
 * Code-behind for a XAML-defined UserControl panel. The constructor only calls
 * InitializeComponent, so layout and bindings live in the markup.
 */
using System.Windows.Controls;

namespace OMS.UserControls.EcommerceShippingSchedule.DetailedPanels
{
    /// <summary>
    /// Interaction logic for ECommerceCalculatePackagesDetailedPanel.xaml
    /// </summary>
    public partial class ECommerceCalculatePackagesDetailedPanel : UserControl
    {
        public ECommerceCalculatePackagesDetailedPanel()
        {
            InitializeComponent();
        }
    }
}
