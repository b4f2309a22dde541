using System.Windows.Controls;
using OMS.Core.Base.Services.Abstractions.Dialogs;
using OMS.Shared.Common;
using OMS.Utils;
using OMS.ViewModels.Orders.PickOrder;
using DevExpress.Xpf.Scheduling.Printing;
using OMS.UserControls.Dialogs;
using static OMS.Core.Helpers.ApplicationSharedServicesRepository;
using OMS.Models.Orders.PickOrder.Picking;
using OMS.ViewModels.PickOrder;
using OMS.Shared.Common.AppNavigation;
using OMS.Core.Base.Services.Abstractions.Authentication;
using OMS.View.Core.ViewModels.Users;

namespace OMS.UserControls.Orders.PickOrder
{
    /// <summary>
    /// Interaction logic for PickOrderQuickViewActionsControl.xaml
    /// </summary>
    public partial class PickOrderQuickViewActionsControl : UserControl
    {
        public PickOrderQuickViewActionsControl()
        {
            // This is a plain UserControl rather than a BaseChildControl, so it gets none of that
            // base class's child-window handling.
            InitializeComponent();
        }
    }
}
