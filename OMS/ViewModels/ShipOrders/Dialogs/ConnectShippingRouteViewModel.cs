/*
 * Backs a dialog that lists the selected ship orders which already have a shipping route and lets
 * the user confirm or cancel connecting a route. The orders come from the "InputModel" view
 * parameter; only those with a route id are shown, and CanConnectRoute is set when at least one
 * order lacks one. Confirm and cancel close the dialog with true or false, and the two open
 * commands pass a route id or an order to navigation helpers.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Core.Helpers;
using OMS.Models.Schedule.Shipping;
using OMS.Shared.Common.Models;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.View.Core.Controls.Dialog;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using System.Linq;
using OMS.Shared.Common.Enums;

namespace OMS.ViewModels.ShipOrders.Dialogs;

public class ConnectShippingRouteViewModel : BaseViewModel
{
    private readonly WebPortalNavigationHelper _webPortalNavigationHelper;
    private readonly ITransactionNavigationHelper _transactionNavigationHelper;
    private ObservableRangeCollection<ShipOrderScheduleListItemModel> _shipOrders;
    private bool _canConnectRoute;

    public ConnectShippingRouteViewModel(NavigationManager navigationManager, Messenger messenger, ViewParams viewParams, WebPortalNavigationHelper webPortalNavigationHelper, ITransactionNavigationHelper transactionNavigationHelper) : base(navigationManager, messenger, viewParams)
    {
        _webPortalNavigationHelper = webPortalNavigationHelper;
        _transactionNavigationHelper = transactionNavigationHelper;
    }

    public DelegateCommand ConnectCommand => GetCommand<DelegateCommand, BaseDialogContent>(() => ConnectCommand, Connect);

    public DelegateCommand CancelDialogCommand => GetCommand<DelegateCommand, BaseDialogContent>(() => CancelDialogCommand, CancelDialog);

    public DelegateCommand OpenOrderCommand => GetCommand<DelegateCommand, INameModel?>(() => OpenOrderCommand, OpenOrder);

    public DelegateCommand OpenRouteCommand => GetCommand<DelegateCommand, long?>(() => OpenRouteCommand, OpenRoute);

    public ObservableRangeCollection<ShipOrderScheduleListItemModel> ShipOrders
    {
        get { return _shipOrders; }
        private set
        {
            if (!Set(ref _shipOrders, value)) return;
            RaisePropertyChanged(nameof(ShipOrders));
        }
    }

    public bool CanConnectRoute
    {
        get { return _canConnectRoute; }
        private set
        {
            if (!Set(ref _canConnectRoute, value)) return;
            RaisePropertyChanged(nameof(CanConnectRoute));
        }
    }

    protected override async Task<bool> InitializeInternal()
    {
        await base.InitializeInternal();

        // Read without a HasValue check, unlike the close dialog's input, so the dialog expects
        // the caller to supply this list.
        IList<ShipOrderScheduleListItemModel> orders = ViewParams.Get<IList<ShipOrderScheduleListItemModel>>("InputModel");

        // Example: three orders with route ids 5, none and 8 give CanConnectRoute true and a
        // displayed list of the two routed orders.
        CanConnectRoute = orders.Any(x => !x.ShippingRouteId.HasValue);

        ShipOrders = new ObservableRangeCollection<ShipOrderScheduleListItemModel>(orders.Where(x => x.ShippingRouteId.HasValue));

        return true;
    }

    private void Connect(BaseDialogContent? dialog)
    {
        // The dialog's caller receives true; with a null dialog nothing is closed.
        dialog?.DialogContainer.SetResult(true);
    }

    private void CancelDialog(BaseDialogContent? dialog)
    {
        dialog?.DialogContainer.SetResult(false);
    }

    private void OpenRoute(long? shippingRouteId)
    {
        // Rows without a route id pass null, and the command then does nothing.
        if (!shippingRouteId.HasValue) return;

        _webPortalNavigationHelper.OpenRoute(shippingRouteId.Value);
    }

    private void OpenOrder(INameModel? model)
    {
        // Both a model and an id are needed; the business object type tells the helper which kind
        // of transaction to open.
        if (model == null || !model.Id.HasValue) return;

        _transactionNavigationHelper.OpenTransaction(model.BusinessObjectType, model.Id);
    }

}
