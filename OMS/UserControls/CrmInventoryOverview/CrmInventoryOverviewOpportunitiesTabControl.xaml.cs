/*
 * Code-behind for the opportunities tab of the CRM inventory overview, a plain UserControl. It
 * holds no state and handles no events; the constructor loads its XAML.
 */
using DevExpress.Xpf.Grid;
using OMS.UserControls.CrmInventoryOverview.Dialogs;
using OMS.Utils;
using System.Windows;
using System.Windows.Controls;

namespace OMS.UserControls.CrmInventoryOverview
{
    /// <summary>
    /// Interaction logic for CrmInventoryOverviewOpportunitiesTabControl.xaml
    /// </summary>
    public partial class CrmInventoryOverviewOpportunitiesTabControl : UserControl
    {
        public CrmInventoryOverviewOpportunitiesTabControl()
        {
            // The element tree exists only after this call.
            this.InitializeComponent();
        }
    }
}
