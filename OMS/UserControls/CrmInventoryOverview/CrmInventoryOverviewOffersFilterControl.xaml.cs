/*
 * Code-behind for the offers filter control, a plain WPF UserControl that does nothing beyond
 * loading its XAML when it is constructed.
 */
namespace OMS.UserControls.CrmInventoryOverview
{
    /// <summary>
    /// Interaction logic for CrmInventoryOverviewOffersFilterControl.xaml
    /// </summary>
    public partial class CrmInventoryOverviewOffersFilterControl : System.Windows.Controls.UserControl
    {
        public CrmInventoryOverviewOffersFilterControl()
        {
            this.InitializeComponent();
        }
    }
}
