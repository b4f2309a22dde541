using OMS.Shared.Common;
using OMS.Shared.Common.Attributes;
using OMS.Utils;
using OMS.ViewModels.Orders.PickOrder;
using OMS.ViewModels.Orders.PickOrder.Picking.Picker;
using OMS.ViewModels.Orders.Shared.Payment;
using OMS.ViewModels.Products.ItemState.Ufi;
using OMS.ViewModels.Products.UnitState.ItemState.ItemPrice;
using OMS.ViewModels.Results.Orders;
using OMS.ViewModels.Users;
using OMS.Shared.SerializableBag;
using OMS.ViewModels.Results.Orders.Shipper;
using OMS.View.Core.Controls.AutoComplete;
using OMS.View.Core.Controls.Dialog;
using OMS.View.Core.Helpers;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using static System.Linq.Queryable;
using OMS.UserControls.OrderPayment;
using OMS.UserControls.PickOrder.SupplementalItems;
using OMS.UserControls.Users;
using OMS.ViewModels.PickOrder;

using static OMS.Core.Helpers.ApplicationSharedServicesRepository;
using static OMS.Shared.Common.StaticSharedValues;
using OMS.Shared.Common.AppNavigation;

namespace OMS.UserControls.Orders.PickOrder.DetailedPanels
{
    /// <summary>
    /// Interaction logic for PickOrderQuickViewDetailedPanel.xaml
    /// </summary>
    public partial class PickOrderQuickViewDetailedPanel : UserControl
    {
        public PickOrderQuickViewDetailedPanel()
        {
            // A plain UserControl, so its DataContext is inherited from the host rather than set
            // here.
            InitializeComponent();
        }
    }
}
