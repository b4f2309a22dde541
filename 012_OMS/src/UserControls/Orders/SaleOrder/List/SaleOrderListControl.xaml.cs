using System.Windows;
using System.Windows.Controls;
using OMS.BusinessLogic.CustomControl;
using OMS.BusinessLogic.Product.Services;
using OMS.BusinessLogic.Quoting.Services;
using OMS.BusinessLogic.Search.Core;
using OMS.BusinessLogic.Search.Core.Handlers;
using OMS.BusinessLogic.Search.Core.Models;
using OMS.Core;
using OMS.Domain;
using OMS.Domain.Controls.AutoComplete.CBYCustomerOrder;
using OMS.Domain.Controls.AutoComplete.Search;
using OMS.Domain.Controls.Search;
using OMS.Domain.Enums;
using OMS.Domain.Models.Parameters;
using OMS.Domain.Order.Domain.SaleOrder;
using OMS.Domain.Order.Domain.SaleOrder.Issues;
using OMS.QBO.Server.Managers;
using OMS.Resources.Images;
using OMS.Server.ApiResponse.Domain.Order;
using OMS.Shared.Common.Attributes;
using OMS.Shared.Common.Enums;
using OMS.ShippingService;
using OMS.UserControls.Fascades.ProvisionerSettingsButtonFascade;
using OMS.UserControls.Orders.SaleOrder.Edit;
using OMS.UserControls.Orders.SaleOrder.Sort;
using OMS.Utils.Extensions;
using OMS.View.Core.Controls.AutoComplete;
using OMS.View.Core.UserControls.Base;
using OMS.View.Localization;
using EVBEDEX.Domain.Enums;
using EVBEDEX.Shared.Client.Data.Managers.ServerConnection.Operations;

namespace OMS.UserControls.Orders.SaleOrder.List;

/// <summary>
/// Interaction logic for SaleOrderListControl.xaml
/// </summary>
[RoleAccess(UserRoles.WorkWithOrders)]
public partial class SaleOrderListControl : BaseChildControl
{
    #region Constructors

    /// <summary>
    /// Only loads the XAML. Access to this control is gated by the RoleAccess attribute on the
    /// class, which requires WorkWithOrders.
    /// </summary>
    public SaleOrderListControl()
    {
        InitializeComponent();
    }

    #endregion
}
