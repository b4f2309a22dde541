/*
 * Code-behind for the offers tab of the CRM inventory overview, a plain WPF UserControl. Its only
 * member is a constructor that loads the tab's XAML.
 */
using DevExpress.Xpf.Grid;
using OMS.UserControls.CrmInventoryOverview.Dialogs;
using OMS.Utils;
using System.Windows;
using System.Windows.Controls;

namespace OMS.UserControls.CrmInventoryOverview
{
    /// <summary>
    /// Interaction logic for CrmInventoryOverviewOffersTabControl.xaml
    /// </summary>
    public partial class CrmInventoryOverviewOffersTabControl : System.Windows.Controls.UserControl
    {
        public CrmInventoryOverviewOffersTabControl()
        {
            // Code that reads elements declared in the markup belongs after this line.
            this.InitializeComponent();
        }
    }
}
