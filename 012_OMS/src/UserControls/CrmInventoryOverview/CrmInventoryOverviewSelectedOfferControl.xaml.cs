using DevExpress.Xpf.Grid;
using OMS.Models.CommonModels;
using OMS.Quoting.Models.Information;
using OMS.Quoting.Models.View;
using OMS.Quoting.Types;
using OMS.UserControls.CrmInventoryOverview.Dialogs.OfferDetailDialog;
using OMS.Utils;

namespace OMS.UserControls.CrmInventoryOverview
{
    /// <summary>
    /// Interaction logic for CrmInventoryOverviewSelectedOfferControl.xaml
    /// </summary>
    public partial class CrmInventoryOverviewSelectedOfferControl : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// The XAML declares a DataGrid named grid, which is usable only after InitializeComponent.
        /// </summary>
        public CrmInventoryOverviewSelectedOfferControl()
        {
            this.InitializeComponent();
        }


    }
}
