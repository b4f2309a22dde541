/*
 * BaseChildControl subclass whose only member here is a constructor that calls InitializeComponent
 * to build the element tree declared in its XAML.
 */
using System.Windows.Controls;
using OMS.Client.Data;
using OMS.Shared.Common;
using OMS.Utils;

using OMS.Models.Schedule;


using OMS.ViewModels.Managers;
using OMS.ViewModels.PickOrder;
using System.Windows.Automation.Peers;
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
            InitializeComponent();
        }
    }
}
