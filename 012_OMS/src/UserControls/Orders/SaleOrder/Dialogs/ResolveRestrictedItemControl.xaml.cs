using OMS.Models.Shared.SaleOrder.RestrictedItems;
using OMS.UIServices.Abstraction.SaleOrder.DialogModel.ResolveRestrictedItem;
using OMS.UIServices.Abstraction.SaleOrderItem.DialogModel.ResolveRestrictedItem;
using OMS.View.Core.Controls.Dialog;
using OMS.View.Core.Services.Main.DialogService;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.SaleOrder.Items;
using System.Windows;

namespace OMS.UserControls.Orders.SaleOrder.Dialogs
{
    /// <summary>
    ///     Логика взаимодействия для ResolveRestrictedItemControl.xaml
    /// </summary>
    public partial class ResolveRestrictedItemControl : BaseChildControl
    {
        /// <summary>
        /// Restricted-item dialog. All logic and data come from the XAML bindings, with nothing
        /// added in code-behind.
        /// </summary>
        public ResolveRestrictedItemControl()
        {
            InitializeComponent();
        }

    }
}
