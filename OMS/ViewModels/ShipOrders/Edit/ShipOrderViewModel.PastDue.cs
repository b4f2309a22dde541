/*
 * Handles two ship-order edit actions. One flags a scanned item as needing attention, then
 * notifies listeners and refreshes the data. The other loads the linked sale order's hold detail
 * into the past-due card.
 */
using System.Threading.Tasks;
using OMS.Domain.Models.ShipOrders;
using OMS.Shared.Common.Enums;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Base.Interfaces.Order;

namespace OMS.ViewModels.ShipOrders.Edit
{
    public partial class ShipOrderViewModel : EditWithCustomDataViewModel<ShipOrderModel>, IOrderViewModel, IAskAndQuickSaveViewModel<ShipOrderModel>
    {
        public async Task<bool> ItemScanHandled(ShipOrderItemViewModel row)
        {
            // A null row, model or Id returns false without calling the controller.
            if (row?.Model?.Id is not { } id)
            {
                return false;
            }

            // Success means the controller returned a non-null result; on null, no notification or
            // refresh happens.
            var isSuccess = (await _tagAttentionController.MarkItemAttentionNeeded(BusinessObjectType.ShipOrder, BusinessObjectType.ShipOrderItem,
                id, row.AttentionNeededReason)) is not null;
            if (!isSuccess)
            {
                return false;
            }

            // The notification carries the order's Id, not the item's.
            _tagAttentionController.NotifyModelChanged(EventMessageTypes.DocumentAttentionNeeded, Model.Id);
            await RefreshData();
            return true;
        }

        private async Task LoadPastDueDetails()
        {
            // With no linked sale order, the card is left untouched.
            if (Model?.SaleOrderId is null)
            {
                return;
            }

            PastDueDetailsCard.BeginLoading();
            try
            {
                var holdDetail = await _saleOrderService.LoadHoldDetail(Model.SaleOrderId.Value);
                PastDueDetailsCard.ShowDetail(holdDetail);
            }
            finally
            {
                // Still loading here if LoadHoldDetail threw, so the card is given null; the
                // exception still propagates after this block.
                if (PastDueDetailsCard.IsLoading)
                {
                    PastDueDetailsCard.ShowDetail(null);
                }
            }
        }
    }
}
