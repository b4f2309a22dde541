using System.Windows;
using System.Windows.Controls;

using OMS.Shared.Common;
using OMS.Shared.Common.Data;
using OMS.Shared.Common.Extensions;
using OMS.Utils;
using static OMS.Core.Helpers.ApplicationSharedServicesRepository;
using OMS.Domain;
using OMS.View.Core.UserControls.Base;
using OMS.View.Core.UserControls.Base.Contracts.DataManager;
using OMS.View.Core.ViewModels.Users;
using OMS.View.Core.Helpers;
using OMS.View.Core.Controls.UserControls;

using OMS.ViewModels.Users;

namespace OMS.UserControls.Orders.OrderPaymentTerm
{
    /// <summary>
    /// Interaction logic for ApplyOrderPaymentTermsWindow.xaml
    /// </summary>
    public partial class ApplyOrderPaymentTermsWindow : BaseChildControl
    {
        public ApplyOrderPaymentTermsWindow()
        {
            // Despite the name this is a BaseChildControl, not a WPF Window, and is hosted like
            // the other child screens.
            InitializeComponent();
        }
    }
}
