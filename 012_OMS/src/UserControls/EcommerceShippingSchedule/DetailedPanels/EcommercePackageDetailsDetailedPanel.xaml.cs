using OMS.Controls;
using OMS.Shared.Common.Utils;
using OMS.View.Core.Utils;
using System.Windows;
using System.Windows.Controls;
using DevExpress.Xpf.Grid;
using OMS.Models.Comments;
using OMS.Models.Taskxxx;
using OMS.UI.Utils;
using OMS.UserControls.Ecommerce.Dialogs;
using OMS.UserControls.Misc;
using OMS.UserControls.Comment;
using OMS.Client.Data;

namespace OMS.UserControls.EcommerceShippingSchedule.DetailedPanels
{
    public partial class EcommercePackageDetailsDetailedPanel : UserControl
    {
        //-----------------------------
        // INITIALISATION
        //-----------------------------
        public EcommercePackageDetailsDetailedPanel()
        {
            // InitializeComponent loads the XAML layout; named elements from the markup are null
            // until it has run, so any setup that touches them must come after this call.
            InitializeComponent();
        }
    }
}
