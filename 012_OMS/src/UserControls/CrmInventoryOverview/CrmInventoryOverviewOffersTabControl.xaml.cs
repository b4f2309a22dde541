using DevExpress.Xpf.Grid;
using OMS.Models.CommonModels;
using OMS.Quoting.Models.Types;
using OMS.Quoting.Types;
using OMS.UserControls.CrmInventoryOverview.Core;
using OMS.UserControls.CrmInventoryOverview.Dialogs;
using OMS.Utils;
using OMS.Utils.Vars;
using System.Windows;
using System.Windows.Controls;

namespace OMS.UserControls.CrmInventoryOverview
{
    /// <summary>
    /// Interaction logic for CrmInventoryOverviewOffersTabControl.xaml
    /// </summary>
    public partial class CrmInventoryOverviewOffersTabControl : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// The XAML is an empty Grid, so this tab declares no named elements.
        /// </summary>
        public CrmInventoryOverviewOffersTabControl()
        {
            this.InitializeComponent();
        }
    }
}
