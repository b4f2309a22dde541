/*
 * A plain UserControl whose code-behind does nothing beyond loading the quick-view panel's XAML
 * layout.
 */
using System.Windows.Controls;

namespace OMS.UserControls.VendorCredit.DetailedPanels
{
    /// <summary>
    /// Interaction logic for VendorCreditQuickViewDetailedPanel.xaml
    /// </summary>
    public partial class VendorCreditQuickViewDetailedPanel : UserControl
    {
        public VendorCreditQuickViewDetailedPanel()
        {
            InitializeComponent();
        }
    }
}
