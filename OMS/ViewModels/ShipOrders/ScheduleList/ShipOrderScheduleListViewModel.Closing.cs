/*
 * Closes the selected ship order through a modal dialog, then reloads the list. An in-transit
 * order is refused with an error message before any dialog opens. Otherwise the pick status
 * decides whether the dialog is told a pick order is linked, and the input model goes to the
 * dialog through ViewParams. The list is refreshed only when the dialog returns a non-cancelled
 * result.
 */
using OMS.Models.Schedule.Common.Filters;
using OMS.Models.Schedule.Shipping;
using OMS.Resources;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.ShipOrders;
using OMS.UserControls.Ship.Dialogs;
using OMS.View.Core.Controls.Dialog;
using OMS.View.Core.Models;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Base.Interfaces;
using OMS.ViewModels.ShipOrders.Dialogs.Models;

namespace OMS.ViewModels.ShipOrders.ScheduleList;
using Dictionary = OMS.Resources.Dictionary;

public partial class ShipOrderScheduleListViewModel
    : SelectableListViewModel<ShipOrderScheduleListItemModel, ShippingScheduleFilter, ShipOrderScheduleListItemViewModel
    >
    , IListViewModelWithStatuses
{
    public async Task CloseShipOrders()
    {
        // Nothing happens when no model is selected or the selected model has no Id.
        if (SelectedModel?.Id != null)
        {
            if (SelectedModel!.ShipOrderStatus == ShipOrderStatus.InTransit)
            {
                var orderLine = "  • " + SelectedModel!.ShipOrder?.Name;
                var text = string.Format(Dictionary.m_ShipOrderInTransitCannotClose, orderLine);
                _messageDialog.Show(text, Dictionary.t_ShipOrderCannotBeClosed, MessageType.Error);
                return;
            }

            // Any of All, Full, InProgress or Start counts as a linked pick order; every other
            // picked status gives false.
            bool hasLinkedPickOrder = SelectedModel!.PickedStatus == PickedStatus.All ||
                                      SelectedModel.PickedStatus == PickedStatus.Full ||
                                      SelectedModel.PickedStatus == PickedStatus.InProgress ||
                                      SelectedModel.PickedStatus == PickedStatus.Start;

            // Stored under "InputParameter" before the dialog is created and shown.
            ViewParams["InputParameter"] = new CloseShipOrderDialogInputModel
            {
                ShipOrderIds = GetSelectedOrderIds(),
                HasLinkedPickOrder = hasLinkedPickOrder
            };

            var dialog = new DialogControl<CloseParameter<bool>>(
                typeof(CloseShipOrderDialogControl));
            var closeParameter = await dialog.ShowDialog();
            // A null or cancelled result leaves the list unrefreshed.
            if (closeParameter == null || closeParameter.IsCancel)
            {
                return;
            }

            await RefreshDataInternal(false);
        }
    }
}
