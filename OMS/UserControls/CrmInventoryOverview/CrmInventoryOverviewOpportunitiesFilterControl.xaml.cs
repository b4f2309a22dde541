/*
 * Code-behind for the opportunities filter control, a plain UserControl whose constructor only
 * loads its XAML.
 */
using System.Windows.Controls;

namespace OMS.UserControls.CrmInventoryOverview
{
    /// <summary>
    /// Interaction logic for CrmInventoryOverviewOpportunitiesFilterControl.xaml
    /// </summary>
    public partial class CrmInventoryOverviewOpportunitiesFilterControl : UserControl
    {
        public CrmInventoryOverviewOpportunitiesFilterControl()
        {
            // Runs before any named element from the markup can be used.
            InitializeComponent();
        }
    }
}
