using DevExpress.Xpf.Core;
using MireDex.Client.Commands;
using Microsoft.Extensions.Primitives;
using Newtonsoft.Json;
using OMS.Client.Data;
using OMS.Domain.Base.Interfaces;
using OMS.Domain.Models;
using OMS.Domain.Models.OrderDescription;
using OMS.Domain.Models.SaleOrders;
using OMS.Domain.Models.Schedule.Common;
using OMS.Domain.Models.Schedule.Common.Interfaces;
using OMS.Measurements;
using OMS.Remote.Services;
using OMS.Remote.Services.Item;
using OMS.Shared.Common;
using OMS.Shared.Common.Discount.Interfaces.Models.Order;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.SaleOrder;
using OMS.Shared.Common.Extensions;
using OMS.Shared.Common.Managers.Tax.Interfaces;
using OMS.Shared.Common.Models;
using OMS.ViewModels.Core;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Base.Interfaces;
using OMS.ViewModels.Core.Base.Interfaces.Order;
using OMS.ViewModels.Core.Base.Order;
using OMS.ViewModels.Core.Payments.Interfaces;
using OMS.ViewModels.SaleOrder.Base;
using OMS.ViewModels.SaleOrder.Managers.Core;
using OMS.ViewModels.SaleOrder.SaleOrderAdditionalItemInfo.Expenses;
using OMS.View.Core.UserControls.Base;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Security.Cryptography;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using OMS.Models.Shared.Item.Item.Params;
using OMS.Models.Shared.Item.SellingItem;
using OMS.Shared.Common.Extensions.SaleOrder;

namespace OMS.ViewModels.SaleOrder.Edit
{
    public partial class SaleOrderViewModel : BaseOrderWithCustomDataViewModel<SaleOrderModel, SaleOrderItemModel, 
        SaleOrderItemViewModel>, ICustomerPaymentBasedViewModel, ISaleOrderViewModel
    {
        #region Commands

        /// <summary>
        /// Gets the convert to draft command.
        /// </summary>
        /// <value>
        /// The convert to draft command.
        /// </value>
        public DelegateCommand ConvertToDraftCommand
        {
            get => GetCommand(() => ConvertToDraftCommand, ConvertToDraft);
        }

        /// <summary>
        /// Gets the close order command.
        /// </summary>
        /// <value>
        /// The close sale order command.
        /// </value>
        public SimpleAsyncDelegateCommand CloseOrderCommand
        {
            get => GetAsyncCommand(() => CloseOrderCommand, () => CloseOrder(), () => CanCloseOrder);
        }

        /// <summary>
        /// Gets the void order command.
        /// </summary>
        /// <value>
        /// The void sale order command.
        /// </value>
        public SimpleAsyncDelegateCommand VoidOrderCommand
        {
            get => GetAsyncCommand(() => VoidOrderCommand, TriggerVoidByUserAction, () => CanVoidOrder);
        }

        /// <summary>
        /// Gets the bulk create command.
        /// </summary>
        /// <value>
        /// The bulk create items command.
        /// </value>
        public SimpleAsyncDelegateCommand BulkCreateCommand
        {
            get => GetAsyncCommand(() => BulkCreateCommand, BulkCreate, CanBulkCreate);
        }

        /// <summary>
        /// Gets the delete order item command.
        /// </summary>
        /// <value>
        /// The delete sale order item command.
        /// </value>
        public SimpleAsyncDelegateCommand DeleteSaleItemCommand
        {
            get => GetAsyncCommand(() => DeleteSaleItemCommand, DeleteItem, CanDeleteItem);
        }

        /// <summary>
        /// Gets the void item command.
        /// </summary>
        /// <value>
        /// The void sale order item command.
        /// </value>
        public DelegateCommand VoidOrderItemCommand
        {
            get => GetCommand(() => VoidOrderItemCommand, VoidOrderItem, CanVoidItem);
        }

        /// <summary>
        /// Gets the reject order item command.
        /// </summary>
        /// <value>
        /// The reject sale order item command.
        /// </value>
        public DelegateCommand RejectOrderItemCommand
        {
            get => GetCommand(() => RejectOrderItemCommand, RejectOrderItem, CanRejectOrderItem);
        }

        /// <summary>
        /// Gets the delete order item command.
        /// </summary>
        /// <value>
        /// The delete sale order item command.
        /// </value>
        public SimpleAsyncDelegateCommand DeleteSelectedSaleItemCommand
        {
            get => GetAsyncCommand(() => DeleteSelectedSaleItemCommand, DeleteSelectedItem, CanDeleteItem);
        }

        /// <summary>
        /// Gets the recalculate tax on item level command.
        /// </summary>
        /// <value>
        /// The recalculate tax on item level command.
        /// </value>
        public SimpleAsyncDelegateCommand RecalculateTaxItemLevelCommand
        {
            get => GetAsyncCommand(() => RecalculateTaxItemLevelCommand, RecalculateTaxItemLevel, CanRecalculateTaxItemLevel);
        }  

        /// <summary>
        /// Gets the recalculate tax on order level command.
        /// </summary>
        /// <value>
        /// The recalculate tax on order level command.
        /// </value>
        public SimpleAsyncDelegateCommand RecalculateTaxOrderLevelCommand
        {
            get => GetAsyncCommand(() => RecalculateTaxOrderLevelCommand, RecalculateTaxOrderLevel);
        }

        /// <summary>
        /// Gets the void item command.
        /// </summary>
        /// <value>
        /// The void sale order item command.
        /// </value>
        public DelegateCommand VoidSelectedOrderItemCommand
        {
            get => GetCommand(() => VoidSelectedOrderItemCommand, VoidSelectedOrderItem, CanVoidItem);
        }

        /// <summary>
        /// Gets the unVoid sale order item command.
        /// </summary>
        /// <value>
        /// The unVoid sale order item command.
        /// </value>
        public DelegateCommand UnVoidSelectedOrderItemCommand
        {
            get => GetCommand(() => UnVoidSelectedOrderItemCommand, UnVoidSelectedOrderItem, CanUnVoidItem);
        }
        
        /// <summary>
        /// Gets the unReserve sale order item command.
        /// </summary>
        /// <value>
        /// The unReserve sale order item command.
        /// </value>
        public DelegateCommand UnReserveOrderItemCommand
        {
            get => GetCommand(() => UnReserveOrderItemCommand, UnReserveItem, CanUnReserveItem);
        }

        /// <summary>
        /// Gets the bulk round up command.
        /// </summary>
        /// <value>
        /// The bulk round up command.
        /// </value>
        public DelegateCommand BulkRoundUpCommand
        {
            get => GetCommand(() => BulkRoundUpCommand, BulkRoundUp, () => UseCases && IsEditingEnabledWithLinkedPickOrders);
        }

        /// <summary>
        /// Gets the round up item command.
        /// </summary>
        /// <value>
        /// The round up sale order item command.
        /// </value>
        public AsyncDelegateCommand<SaleOrderItemViewModel> RoundUpItemCommand => 
            GetAsyncCommand<AsyncDelegateCommand<SaleOrderItemViewModel>, SaleOrderItemViewModel>(() => RoundUpItemCommand, RoundUpItem);

        public DelegateCommand RoundUpSelectedItemCommand =>
            GetCommand<DelegateCommand, SaleOrderItemViewModel>(() => RoundUpSelectedItemCommand, RoundUpSelectedItem);

        /// <summary>
        /// Gets the bulk set allocation type command.
        /// </summary>
        /// <value>
        /// The bulk set allocation type command.
        /// </value>
        public DelegateCommand BulkSetAllocationTypeCommand
        {
            get => GetCommand<DelegateCommand, AllocationType>(() => BulkSetAllocationTypeCommand, BulkSetAllocationType, CanBulkSetAllocationType);
        }

        /// <summary>
        /// Gets the bulk set not reserved allocation type command.
        /// </summary>
        /// <value>
        /// The bulk set allocation sub type not reserved command.
        /// </value>
        public DelegateCommand BulkSetNotReservedAllocationTypeCommand
        {
            get => GetCommand<DelegateCommand, NotReserveAllocationSubType>(() => BulkSetNotReservedAllocationTypeCommand, BulkSetNotReservedAllocationType,
                CanBulkSetNotReservedAllocationType);
        }

        /// <summary>
        /// Gets the show last customer sold command.
        /// </summary>
        /// <value>
        /// The show last customer sold command.
        /// </value>
        public DelegateCommand ShowLastCustomerSoldCommand
        {
            get => GetCommand(() => ShowLastCustomerSoldCommand, ShowLastCustomerSold,
                () => SelectedCustomer != null && (IsEditingEnabledWithLinkedPickOrders || !CanAddOnlyServicedItems)
                                               && CanAddNewItems);
        }

        public DelegateCommand LoadSplitShipQtyCommand
        {
            get => GetCommand(() => LoadSplitShipQtyCommand, LoadSplitShipQty);
        }

        public DelegateCommand SplitByPercentCommand
        {
            get => GetCommand(() => SplitByPercentCommand, SplitByPercent);
        }

        /// <summary>
        /// Score Delivery
        /// </summary>        
        public SimpleAsyncDelegateCommand ScoreDeliveryCommand
        {
            get => GetAsyncCommand(() => ScoreDeliveryCommand, ScoreDelivery);
        }

        public SimpleAsyncDelegateCommand CreateDraftPurchaseOrderCommand => GetAsyncCommand(() => CreateDraftPurchaseOrderCommand, CreateDraftPurchaseOrder);

        #endregion


        public Task<bool> CheckCustomerOnHold()
        {
            return _saleOrderSaveManager.CheckCustomerOnHold();
        }

        #region Private methods


        private void BulkSetNotReservedAllocationType(NotReserveAllocationSubType allocationType)
        {
            // The filter is materialised with ToList before the loop. Changing allocation settings
            // inside the loop then cannot disturb the enumeration of the view.
            foreach (SaleOrderItemViewModel item in OrderItemsView
                .OfType<SaleOrderItemViewModel>()
                .Where(x => !x.IsEmptyItem 
                                    && x.Selected 
                                    && x.CanEditSettings)
                .ToList())
            {
                // Freight and header lines are skipped unless their matching setting allows bulk
                // allocation. Ordinary lines always pass both checks.
                var allowBulkAllocationForFreightItem = AllowBulkAllocationForFreightItem ||
                                                        !item.IsFreightItem;

                var allowBulkAllocationForHeaderItem = SOAllowBulkAllocationForHeaderItem ||
                                                       !item.IsHeader;

                if (allowBulkAllocationForFreightItem && allowBulkAllocationForHeaderItem)
                {
                    // The allocation type is set before the sub type, so each line ends up
                    // NotReserved with the chosen sub type.
                    item.AllocationType = AllocationType.None;

                    item.NotReserveAllocationSubType = allocationType;
                }
            }
        }

        private void BulkSetAllocationType(AllocationType allocationType)
        {
            // This uses the same selection rule as the enable check: selected, not the empty
            // placeholder line, and editable settings.
            foreach (SaleOrderItemViewModel item in OrderItemsView
                .OfType<SaleOrderItemViewModel>()
                .Where(x => !x.IsEmptyItem
                                && x.Selected 
                                && x.CanEditSettings)
                .ToList())
            {
                var allowBulkAllocationForFreightItem = AllowBulkAllocationForFreightItem ||
                                                        !item.IsFreightItem;

                var allowBulkAllocationForHeaderItem = SOAllowBulkAllocationForHeaderItem ||
                                                       !item.IsHeader;

                if (allowBulkAllocationForFreightItem && allowBulkAllocationForHeaderItem)
                {
                    // Only Production and PurchaseToOrder switch on PO request creation. Other
                    // types leave the existing CanCreatePoRequest value as it is and never reset
                    // it to false.
                    if (allocationType == AllocationType.Production ||
                        allocationType == AllocationType.PurchaseToOrder)
                    {
                        item.CanCreatePoRequest = true;
                    }

                    item.AllocationType = allocationType;

                    // A reserve-by-unit line without enough available quantity drops back to
                    // NotReserved/BackOrder when skipping allocation is allowed. The model is
                    // written directly, and the status is then refreshed with false.
                    if (item.AllocationType == AllocationType.ReservedItemByUnit && !item.AllQtyIsAvailable && CanSkipAllocation)
                    {
                        item.Model.NotReserveAllocationSubType = NotReserveAllocationSubType.BackOrder;
                        item.Model.AllocationType = AllocationType.None;
                        item.UpdateStatus(false);
                    }
                }
            }
        }

        private async Task RecalculateTaxItemLevel()
        {
            // When the warehouse ignores custom item tax codes, recalculation at item level does
            // nothing. A null warehouse does not match this pattern, so recalculation goes ahead.
            if (Warehouse is {IgnoreCustomItemTaxCodes: true})
                return;

            var orderItems = TaxableItems();

            await _taxSelector.RecalculateItemLevel(orderItems);
        }

        private async Task RecalculateTaxOrderLevel()
        {
            await _taxSelector.RecalculateOrderLevel();
        }

        private bool CanRecalculateTaxItemLevel()
        {
            // A null OrderItems gives a null count, and null > 0 is false, so the command is then
            // disabled.
            return OrderItems?.Count(x => !x.IsEmptyItem) > 0;
        }

        private IList<ITaxableOrderItem> TaxableItems()
        {
            // Expense lines are taxed along with order lines. Union also removes duplicate taxable
            // entries, using their default equality.
            return OrderItems
                .Where(item => !item.IsEmptyItem)
                .Select(item => item.Taxable())
                .Union(Expenses.Where(item => !item.IsEmptyItem).Select(item => item.Taxable()))
                .ToList();
        }

        private async Task DeleteSelectedItem()
        {
            // Passing null when nothing is selected makes DeleteItem fall back to its
            // SelectedOrderItem path, which then finds no item to delete.
            await DeleteItem(SelectedOrderItem != null ? new List<SaleOrderItemViewModel>() { SelectedOrderItem} : null);
        }

        private void SaleOrderActionsManagerPanelViewModel_Saved(object sender, EventArgs e)
        {
            if (ItemsRadioButtonIsChecked)
            {
                // The saved handler is fired and forgotten. Exceptions thrown by the async task
                // are not observed here.
                _ = SaleOrderActionsManagerPanelSaved();
            }
            else if(ExpensesRadioButtonIsChecked)
            {
                SaleOrderActionsManagerPanelSavedExpenses();
            }
        }

                
        private bool CanBulkCreate()
        {
            // A line qualifies for bulk creation when it is selected, not linked to a catalogue
            // item, has a typed name and is not the empty placeholder. BulkCreate uses the same
            // rule.
            return OrderItems is not null && OrderItems.Any(x => x.Selected
                        && x.Model.ItemId == null
                        && !String.IsNullOrEmpty(x.NewItemName)
                        && !x.IsEmptyItem);
        }

        private async Task BulkCreate()
        {
            var selectedItems = OrderItems
                .Where(x => x.Selected && x.Model.ItemId == null && !string.IsNullOrEmpty(x.NewItemName) && !x.IsEmptyItem)
                .ToList();
            var bulkCreateDtos = selectedItems
                .Select(x => new BulkCreateItemsModel
                {
                    ItemName = x.NewItemName,
                    Description = x.Descriptions?.FirstOrDefault()?.Text,
                    Rate = x.Rate,
                })
                .ToList();

            try
            {
                Wait(true);

                // The server creates one item per entry and returns their ids. The selling items
                // are then reloaded by those ids with the current customer and warehouse context,
                // so prices and stock match this order.
                var itemIds = await _itemService.BulkCreate(bulkCreateDtos);

                var sellingItems = await _itemService.LoadSellingItemsByIds(
                    new LoadSellingItemsByIdsModel
                    {
                        Ids = itemIds,
                        UomType = OMS.UnitOfMeasure.Models.Enums.UnitOfMeasureBusinessObjectType.SalesOrder,
                        CustomerId = SelectedCustomer?.Id,
                        WarehouseId = Warehouse?.Id,
                        AllocationWarehouseId = AllocationWarehouse?.Id,
                        CheckOtherStock = CheckOtherStores,
                        ExcludeStorageLocations = DontAutomaticallyAllocateFromStorageLocation,
                        LoadAllPriceLevels = true
                    });

                var vmItems = new List<SaleOrderItemViewModel>();

                foreach (var item in sellingItems)
                {
                    // Created items are matched back to lines by exact name. If several selected
                    // lines share a name, only the first one receives the item and the others stay
                    // unlinked. An item whose name matches no line is ignored.
                    var vm = selectedItems.FirstOrDefault(x => x.NewItemName == item.Name);
                    
                    if (vm is not null)
                    {
                        await vm.SetItemAsync(item);
                        vmItems.Add(vm);
                    }
                }

                // Only lines that were actually linked are checked for acknowledgement, and the
                // totals are then recalculated. The finally block clears the wait state even when
                // creation or loading throws.
                CheckIsRequiredAcknowledgementItems(vmItems);

                CalculateTotalAmount();
            }
            finally
            {
                Wait(false);
            }
        }
        #endregion

        /// <summary>
        /// Fills the split ship quantity of the selected lines (of all lines when none is
        /// selected) with what is left to ship on each. Voided and shipped lines and lines with
        /// nothing left to ship keep their split quantity.
        /// </summary>
        private void LoadSplitShipQty()
        {
            if (!SplitShipping)
                return;

            var itemViewModels = OrderItemsView.OfType<SaleOrderItemViewModel>().Where(x => x.Selected).ToList();

            if (itemViewModels.Count == 0)
                itemViewModels = OrderItemsView.OfType<SaleOrderItemViewModel>().ToList();

            foreach (var itemViewModel in itemViewModels)
            {
                if (itemViewModel.Status != SaleOrderItemStatus.Void &&
                    itemViewModel.Status.IsNotShipped() && itemViewModel.RemainingShipOrderItemQty != 0)
                {
                    itemViewModel.SplitShipQTY = itemViewModel.RemainingShipOrderItemQty;
                    itemViewModel.ValidateSplitShipQTY();
                }
            }
        }

        /// <summary>
        /// Scores the order's lines for delivery on the shipment date through the shipping score
        /// service and shows the mean score. Without a shipment date the service scores nothing.
        /// </summary>
        private async Task ScoreDelivery()
        {
            var items = OrderItems.Where(x => !x.IsEmptyItem).Select(x => x.Model).ToList();
            var result = await _saleOrderService.ScoreShipping(Model, items);
            var score = result?.CalculateAvg();

            _messageDialog.Show(score.HasValue
                ? $"Delivery score: {score.Value:P0}"
                : "The order could not be scored: it needs a shipment date and at least one item.");
        }
    }
}
