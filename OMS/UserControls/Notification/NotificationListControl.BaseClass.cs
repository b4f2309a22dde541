using System.Windows;
using OMS.Server.ApiResponse.Shared;
using OMS.Shared.Common;
using OMS.UserControls.Orders.PickOrder.DetailedPanels;


using System.Linq;
using static System.Linq.Queryable;
using OMS.Utils;

using OMS.Shared.Common.Enums.Notification;
using OMS.ViewModels.Managers;

using OMS.View.Core.Controls.Dialog;
using ZXing;

using ZXing.QrCode.Internal;
using System.Windows.Automation.Peers;
using System.Net.Http;



using System.Windows.Documents.DocumentStructures;
using OMS.View.Core.UserControls.Base;


namespace OMS.UserControls.Notification
{
    /// <summary>
    /// Interaction logic for NotificationListControl.xaml
    /// </summary>
    public partial class NotificationListControl : BaseChildControl
    {
    }
}
