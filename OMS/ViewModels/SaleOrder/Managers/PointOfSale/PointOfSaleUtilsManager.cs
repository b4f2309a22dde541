/*
 * Sends the point-of-sale lines to the allocation management dialog and writes its answers back
 * onto the view model. CheckAllocationInfo builds an input model, shows the dialog and reads the
 * resolved item list from its result; with no list it returns false and changes nothing. Each
 * resolved item updates the live line with the same internal unique id. After that, the
 * order-level check-other-stores and request-delivery flags are refreshed.
 */
using MireDex.Client.Utils;
using MireDex.Client.ViewModels;
using OMS.ViewModels.Core.Managers;
using OMS.ViewModels.SaleOrder.Managers.Models;
using OMS.ViewModels.SaleOrder.PointOfSale;
using OMS.ViewModels.SaleOrder.Params;
using OMS.Navigation;
using OMS.Utils.Helpers.Messenger;
using OMS.Domain.Models.SaleOrders;
using OMS.Shared.Common.Extensions;
using OMS.UnitOfMeasure.Models.Enums;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.SaleOrder;


namespace OMS.ViewModels.SaleOrder.Managers.PointOfSale
{
    public class PointOfSaleUtilsManager : BaseViewModelManager<PointOfSaleViewModel>
    {
        private readonly ViewParams _viewParams;
        private readonly NavigationExplorer _navigationExplorer;
        private readonly Messenger _messenger;

        public PointOfSaleUtilsManager(
            ViewParams viewParams,
            NavigationExplorer navigationExplorer,
            Messenger messenger)
        {
            _viewParams = viewParams;
            _navigationExplorer = navigationExplorer;
            _messenger = messenger;
        }

        public void Initialize(PointOfSaleViewModel viewModel)
        {
            SetViewModel(viewModel);
        }

        public bool CheckAllocationInfo(
            bool toActionsManger,
            bool skipAllocation,
            PointOfSaleItemViewModel? selectedItem = null)
        {
            var vm = GetViewModel();
            var orderItems = vm.OrderItems.Select(x => x.Model).ToList().DeepClone();
            SaleOrderAllocationManagerInputModel inputModel = new()
            {
                ContinueToActionsManager = toActionsManger,
                OrderId = vm.Model.Id,
                SaleOrderType = vm.Model.SaleOrderType,
                Items = orderItems,
                WarehouseId = vm.Warehouse?.Id,
                DefaultAllocationWarehouseId = vm.AllocationWarehouse?.Id,
                SelectedItem = selectedItem?.Model,
                CheckOtherStores = vm.CheckOtherStores,
                IsWalkInCustomer = vm.SelectedCustomer?.IsAnonymous ?? false,
                CustomerId = vm.CurrentCustomer?.Id,
                DefaultDeliveryWarehouse = vm.Warehouse?.DefaultDeliveryWarehouse
            };
            // The status is copied only when the view model has one; otherwise the input model
            // keeps its default.
            if (vm.SalesOrderStatus != null)
            {
                inputModel.SaleOrderStatus = (SaleOrderStatus)vm.SalesOrderStatus;
            }

            // The input is handed over through the shared view parameters under this key before
            // the dialog is shown.
            _viewParams["CheckAvailabilityInputModel"] = inputModel;
            var result = _navigationExplorer.ShowPointOfSaleAllocationManagementDialog();
            var resolvedItems = result.GetOutputResult<IList<SaleOrderItemModel>>();
            if (resolvedItems == null)
            {
                return false;
            }

            for (var i = 0; i < resolvedItems.Count; i++)
            {
                var item = vm.OrderItems.FirstOrDefault(x => x.Model.InternalUniqueId == resolvedItems[i].InternalUniqueId);
                if (resolvedItems[i].PointOfSaleProcessingActionType != item.ActionType)
                {
                    item.ActionType = resolvedItems[i].PointOfSaleProcessingActionType;
                }

                bool isAvailable;
                // Service and unpaired items always count as available; other items count as
                // available only when the ordered quantity fits the stock. For example, 5 ordered
                // against 3 in stock is not available.
                if (item.ShortModel.Type.IsServiceType()
                    || item.ShortModel.Type == Shared.Common.Enums.Item.ItemType.UNPAIRED)
                {
                    isAvailable = true;
                }
                else
                {
                    isAvailable = item.Ordered <= item.ShortModel.InStock;
                }
                // This works together with the later fall-down check. A fall-down reallocation
                // sets AllQtyIsAvaliable to false, an available line otherwise sets it to true,
                // and an unavailable line keeps its previous value.
                if (resolvedItems[i].AllocationType != AllocationType.ReAllocateAfterFallDown && resolvedItems[i].AllocationType != AllocationType.TransferRequestReallocationsAfterFallDown && isAvailable)
                {
                    item.AllQtyIsAvaliable = true;
                }

                item.SelectedWarehouse = resolvedItems[i].Warehouse;

                // Only a transfer allocation writes the allocation type onto the line's model,
                // together with the PO request subtype; every other type resets the subtype to
                // None.
                if (resolvedItems[i].AllocationType == AllocationType.TransferAllocation)
                {
                    item.Model.AllocationType = AllocationType.TransferAllocation;
                    item.Model.NotReserveAllocationSubType = NotReserveAllocationSubType.PoRequest;
                }
                else
                {
                    item.Model.NotReserveAllocationSubType = NotReserveAllocationSubType.None;
                }

                // Per-transfer reservation details are copied only for multiple transfer requests.
                if (resolvedItems[i].AllocationType == AllocationType.MultipleTransferRequest)
                {
                    item.Model.TransferRequestReservationInfo = resolvedItems[i].TransferRequestReservationInfo;
                }

                if (resolvedItems[i].AllocationType == AllocationType.ReAllocateAfterFallDown || resolvedItems[i].AllocationType == AllocationType.TransferRequestReallocationsAfterFallDown)
                {
                    item.AllQtyIsAvaliable = false;
                }

                item.RaisePropertiesChanged();
            }

            // When the option is off, it is switched on if any line was resolved to another
            // warehouse or carries transfer request reservations. For example, store warehouse 1
            // with a line resolved to warehouse 2 switches it on.
            if (!vm.CheckOtherStores)
            {
                vm.Model.CheckOtherStores = resolvedItems.Any(x => x.Warehouse != null && x.Warehouse.Id != vm.Warehouse?.Id);
                vm.Model.CheckOtherStores = vm.Model.CheckOtherStores || resolvedItems.Any(x => x.TransferRequestReservationInfo?.Count > 0);
                vm.RaisePropertyChanged(() => vm.CheckOtherStores);
            }

            // Request delivery is recomputed over non-empty lines only, unlike PointOfSaleHelper,
            // which counts every line.
            var deliveryCheck = vm.OrderItems.Where(x => !x.IsEmptyItem).All(x => x.RequestDelivery);
            vm.SetRequestDelivery(deliveryCheck);

            return true;
        }
    }
}
