/*
 * WPF code-behind for a UserControl panel; its constructor does nothing but call
 * InitializeComponent, which builds the element tree declared in the XAML.
 */
using OMS.UserControls.CrmInventoryOverview;
using System.Windows;
using System.Windows.Controls;

namespace OMS.UserControls.CrmInventoryOverview.DetailedPanels
{
    /// <summary>
    /// Interaction logic for CrmInventoryOverviewEditOfferDetailedPanel.xaml
    /// </summary>
    public partial class CrmInventoryOverviewEditOfferDetailedPanel : UserControl
    {
        public CrmInventoryOverviewEditOfferDetailedPanel()
        {
            InitializeComponent();
        }
    }
}
