using System.Windows.Controls;
using OMS.Client.Data;
using OMS.Shared.Common;
using OMS.Shared.Common.AppNavigation;
using OMS.Shared.Common.Data;
using OMS.Utils;
using OMS.ViewModels.Users;

using static OMS.Core.Helpers.ApplicationSharedServicesRepository;
using OMS.Core.Base.Services.Abstractions.Dialogs;
using OMS.Models.Schedule;
using OMS.UserControls.Users;
using OMS.UserControls.PickOrder.SupplementalItems;

using OMS.ViewModels.Orders.Shared.Payment;
using OMS.ViewModels.Results.Orders.Shipper;

using OMS.ViewModels.Results.Orders.PickOrder.PickingSummary;
using OMS.UserControls.Shared.Orders;
using OMS.ViewModels.Results.Orders.PickOrder.Picking;
using OMS.ViewModels.Managers;
using OMS.ViewModels.PickOrder;
using System.Windows.Automation.Peers;
using OMS.Models.Users;
using OMS.Client.Data.PickOrder;
using OMS.View.Core.UserControls.Base;
using OMS.View.Core.Enums;
using OMS.View.Core.Controls.AutoComplete;
using ZXing.QrCode.Internal;

namespace OMS.UserControls.MerchantSettings
{
    public partial class MerchantSettingsWindow : BaseChildControl
    {
        public MerchantSettingsWindow()
        {
            // Only the XAML is loaded here; settings fields are bound in the markup.
            InitializeComponent();
        }
    }
}
