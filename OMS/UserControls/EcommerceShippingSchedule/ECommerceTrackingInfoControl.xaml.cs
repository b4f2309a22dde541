/*
 * Code-behind for a XAML-defined UserControl. The constructor only calls InitializeComponent, so
 * layout and bindings live in the markup.
 */
using System.Windows.Controls;

namespace OMS.UserControls.EcommerceShippingSchedule
{
    /// <summary>
    /// Interaction logic for ECommerceTrackingInfoControl.xaml
    /// </summary>
    public partial class ECommerceTrackingInfoControl : UserControl
    {
        public ECommerceTrackingInfoControl()
        {
            InitializeComponent();
        }
    }
}
