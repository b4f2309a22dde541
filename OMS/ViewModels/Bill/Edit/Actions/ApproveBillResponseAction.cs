/*
 * Response action run on a bill-approval response: when the response asks to open a ship order and
 * carries its id, it navigates there.
 */
using OMS.Navigation;
using OMS.ViewModels.Core.Base;
using OMS.Managers.ResponseActions;
using OMS.Server.ApiResponse.Shared.Models.Bill;
using MireDex.Client.Utils;

namespace OMS.ViewModels.Bill.Edit.Actions;

public class ApproveBillResponseAction : ResponseActionBase<ApproveBillResponseModel>
{
    private readonly ViewParams _viewParams;
    private readonly NavigationExplorer _navigationExplorer;

    public ApproveBillResponseAction(NavigationExplorer navigationExplorer, ViewParams viewParams)
    {
        _navigationExplorer = navigationExplorer;
        _viewParams = viewParams;
    }

    protected override bool CanInvokeInternal(ApproveBillResponseModel param)
    {
        // Both conditions must hold, because without an id there would be no ship order to open.
        return param.OpenShipOrder && param.ShipOrderId.HasValue;
    }

    protected override void InvokeInternal(ApproveBillResponseModel param)
    {
        // The id is stored under "Id" in the shared view params before ShowShipOrder is called.
        _viewParams["Id"] = param.ShipOrderId;
        _navigationExplorer.ShowShipOrder();
    }
}
