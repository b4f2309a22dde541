/*
 * Lists e-commerce order details passed in by the dashboard and opens the linked ship order or
 * sales order. InitData copies the list into Orders, and ClearDataInternal empties it. Each
 * command passes the row's id and a BusinessObjectType to ITransactionNavigationHelper.
 */
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Models.Shared.Dashboard.ECommerce;
using OMS.Remote.Services;
using OMS.Shared.Common.Enums;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace OMS.ViewModels.Dashboard.ECommerce.DetailedPanels;

public class ECommerceOrderDetailedPanelViewModel : DetailedPanelViewModel
{
    private readonly DashboardService _dashboardService;
    private readonly ITransactionNavigationHelper _transactionNavigationHelper;
    public ECommerceOrderDetailedPanelViewModel(IValidationManager validationManager, ViewParams viewParams, NavigationManager navigationManager,
        Messenger messenger, ITransactionNavigationHelper transactionNavigationHelper) : base(validationManager, viewParams,
         navigationManager, messenger)
    {
        _transactionNavigationHelper = transactionNavigationHelper;
    }

    #region Props
    /// <summary>
    /// The setter raises no change, so InitData notifies once after Orders is filled.
    /// </summary>
    public ObservableRangeCollection<DashboardECommerceOrdersDetailModel> Orders { get; set; }
    #endregion

    #region Init
    protected override async Task InitData(object param)
    {
        // Any other parameter leaves Orders as it was; RaisePropertiesChanged still runs.
        if (param is IList<DashboardECommerceOrdersDetailModel> dashboardECommerceOrders)
        {
            Orders = new ObservableRangeCollection<DashboardECommerceOrdersDetailModel>();
            Orders.AddRange(dashboardECommerceOrders);
        }

        RaisePropertiesChanged();
    }

    protected override void ClearDataInternal()
    {
        Orders = null;
    }
    #endregion

    #region Commands
    /// <summary>
    /// Opens the row's ShipOrderId as a ShipOrder transaction.
    /// </summary>
    public DelegateCommand OpenShipOrderEditCommand => GetCommand<DelegateCommand, DashboardECommerceOrdersDetailModel>(() => OpenShipOrderEditCommand, OpenShipOrderEdit);
    private void OpenShipOrderEdit(DashboardECommerceOrdersDetailModel param)
    {
        _transactionNavigationHelper.OpenTransaction(BusinessObjectType.ShipOrder, param.ShipOrderId);
    }

    /// <summary>
    /// Opens the row's SaleOrderId as a SaleOrder transaction.
    /// </summary>
    public DelegateCommand OpenSalesOrderEditCommand => GetCommand<DelegateCommand, DashboardECommerceOrdersDetailModel>(() => OpenSalesOrderEditCommand, OpenSalesOrderEdit);
    private void OpenSalesOrderEdit(DashboardECommerceOrdersDetailModel param)
    {
        _transactionNavigationHelper.OpenTransaction(BusinessObjectType.SaleOrder, param.SaleOrderId);
    }
    #endregion
}
