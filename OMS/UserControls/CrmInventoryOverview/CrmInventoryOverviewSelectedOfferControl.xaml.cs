/*
 * Code-behind for the control that shows the selected offer, a plain WPF UserControl. Its
 * constructor loads the XAML, and the class declares no other members.
 */
using DevExpress.Xpf.Grid;
using OMS.Utils;

namespace OMS.UserControls.CrmInventoryOverview
{
    /// <summary>
    /// Interaction logic for CrmInventoryOverviewSelectedOfferControl.xaml
    /// </summary>
    public partial class CrmInventoryOverviewSelectedOfferControl : System.Windows.Controls.UserControl
    {
        public CrmInventoryOverviewSelectedOfferControl()
        {
            // Named elements are assigned by this call.
            this.InitializeComponent();
        }


    }
}
