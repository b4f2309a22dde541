/*
 * Derives the order-level check boxes of the point-of-sale screen from its order items. Each flag
 * is true only when every item agrees, for example all items being drop-ship or all having the
 * pickup action. The flags are pushed through the view model's setters, and command availability
 * is refreshed once, at the end.
 */
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Item;
using OMS.Shared.Common.Enums.SaleOrder;
using OMS.ViewModels.SaleOrder.PointOfSale;


namespace OMS.ViewModels.SaleOrder.Managers.Helpers
{
    public static class PointOfSaleHelper
    {
        public static void SetCheckBoxes(PointOfSaleViewModel viewModel)
        {
            // All returns true for an empty item list, so an order with no items sets every flag,
            // including walk-in, delivery and pickup together.
            var isDropShip = viewModel.OrderItems.All(x =>  x.IsDropShip);
            viewModel.SetDropShip(isDropShip);
            viewModel.RaisePropertyChanged(nameof(viewModel.IsDropShip));
            viewModel.RaisePropertyChanged(nameof(viewModel.ShowRequestDelivery));

            var requestDelivery = viewModel.OrderItems.All(x => x.RequestDelivery);
            viewModel.SetRequestDelivery(requestDelivery);
            viewModel.RaisePropertyChanged(nameof(viewModel.RequestDelivery));

            var walkIn = viewModel.OrderItems.All(x => x.ActionType == PointOfSaleProcessingActionType.WalkIn);
            viewModel.SetWalkIn(walkIn);
            
            var createPoRequest = viewModel.OrderItems.All(x => x.AllocationType == AllocationType.ReAllocateAfterFallDown);
            viewModel.SetCreatePoRequest(createPoRequest);

            var delivery = viewModel.OrderItems.All(x => x.ActionType == PointOfSaleProcessingActionType.Delivery);
            viewModel.SetDelivery(delivery);

            var pickUp = viewModel.OrderItems.All(x => x.ActionType == PointOfSaleProcessingActionType.Pickup);
            viewModel.SetPickUp(pickUp);

            viewModel.RaiseCanExecuteChanged();
        }
    }
}
