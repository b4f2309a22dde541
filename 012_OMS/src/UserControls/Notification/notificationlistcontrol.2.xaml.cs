using System.Windows;
using OMS.Server.ApiResponse.Shared;
using OMS.Shared.Common;
using OMS.Shared.Common.AppNavigation.Attributes;
using OMS.Shared.Common.Data;
using OMS.UserControls.Orders.PickOrder.DetailedPanels;

using OMS.Models.Notifications;
using OMS.ViewModels.Results.Orders;
using OMS.Models.Products.Ufi.Location;
using OMS.UserControls.Users;

using System.Linq;
using static System.Linq.Queryable;
using OMS.Utils;

using OMS.Shared.Common.Enums.Notification;
using OMS.ViewModels.Managers;
using OMS.ViewModels.Plans;
using OMS.ViewModels.Quotes.ViewModels;
using OMS.ViewModels.Users;
using OMS.Shared.Common.Enums.Shared;
using OMS.ViewModels.Tags;
using OMS.ViewModels.Plans.Main.Searchings;

using OMS.UserControls.Orders.SaleOrder.DetailedPanels.SaleOrderHistory;
using OMS.View.Core.Controls.Dialog;
using OMS.Shared.Common.AppNavigation;
using OMS.Utils.Base.Messages;
using ZXing;
using DevExpress.Xpf.Core.Themes;

using OMS.ViewModels.Tags.Searchings;
using ZXing.QrCode.Internal;
using System.Windows.Automation.Peers;
using Entity = OMS.Shared.Common.Entity;
using DevExpress.Mvvm.Native;
using System.Net.Http;



using System.Windows.Documents.DocumentStructures;
using static OMS.Shared.Common.StaticSharedValues;
using OMS.Core.Base.Services.Abstractions.Dialogs;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Results.Orders.OrderHistory;


namespace OMS.UserControls.Notification
{
    /// <summary>
    /// Interaction logic for NotificationListControl.xaml
    /// </summary>
    public partial class NotificationListControl : BaseChildControl
    {
        public NotificationListControl()
        {
            // Only the XAML is loaded here; the list's data and actions come from bindings.
            InitializeComponent();

        }
    }
}
