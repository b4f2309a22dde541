/*
 * Code-behind for a UserControl panel whose constructor only calls InitializeComponent to build
 * the element tree defined in its XAML.
 */
using System.Windows.Controls;

namespace OMS.UserControls.CrmInventoryOverview.DetailedPanels
{
    /// <summary>
    /// Interaction logic for CrmInventoryOverviewCreateOfferDetailedPanel.xaml
    /// </summary>
    public partial class CrmInventoryOverviewCreateOfferDetailedPanel : UserControl
    {
        public CrmInventoryOverviewCreateOfferDetailedPanel()
        {
            InitializeComponent();
        }
    }
}
