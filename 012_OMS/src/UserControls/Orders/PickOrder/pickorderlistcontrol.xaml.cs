using System.Windows;
using System.Windows.Controls;
using OMS.Core.Base.Services.Abstractions.Dialogs;
using OMS.Domain;
using OMS.Domain.Pos;
using OMS.Managers;
using OMS.Shared.Common;
using OMS.Shared.Common.AppNavigation;
using OMS.Shared.Common.AppNavigation.Attributes;
using OMS.Shared.Common.Data;
using OMS.Shared.Common.Extensions;
using OMS.Shared.SerializableBag;
using OMS.View.Core.Controls.Dialog;
using OMS.ViewModels.PickOrder;
using OMS.ViewModels.PickOrder.Templates;
using OMS.Utils;
using OMS.Utils.Containers.TemplateColumns;
using static OMS.Core.Helpers.ApplicationSharedServicesRepository;
using OMS.Core.Base.Services.Abstractions.DataServices.Location;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.PickOrder.Edit.Main;

namespace OMS.UserControls.Orders.PickOrder
{
    /// <summary>
    /// Interaction logic for PickOrderListControl.xaml
    /// </summary>
    public partial class PickOrderListControl : BaseChildControl
    {
        public PickOrderListControl()
        {
            // Everything this list shows is declared in the XAML and loaded here; the code-behind
            // holds no state.
            InitializeComponent();
        }
    }
}
