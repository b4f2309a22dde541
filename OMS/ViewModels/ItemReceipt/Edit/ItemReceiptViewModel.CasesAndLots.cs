/*
 * Manages case allocations and lot/pallet rows for receipt items, all kept in the shared
 * PackingItems list, where IsCaseAllocation splits case rows from the rest. ShowCaseAllocation
 * passes one item's case rows to a dialog through ViewParams and writes the returned quantities
 * back onto those same rows. ShowAddLot opens the receiving dialog with the item's non-case rows,
 * swaps them for the dialog output, reconciles ReceivedQty against the new totals and then records
 * a scan log. The command execution manager marks ShowAddLotCommand as running for the whole
 * dialog round trip, and a finally block clears that mark.
 */
using MireDex.Client.Commands;
using OMS.Domain.Models.ItemReceipt;
using OMS.Domain.Models.Schedule.Common.Interfaces;
using OMS.Models.Schedule.Common;
using OMS.Models.Shared.Enums.ItemReceipt;
using OMS.Models.Shared.InventoryLocation;
using OMS.Models.Shared.Packing;
using OMS.Navigation;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.FreightPacking;
using OMS.Shared.Common.Enums.ItemReceipt;
using OMS.Shared.Common.Extensions;
using OMS.View.Core.Extensions;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Core.Base.Interfaces.Order;
using OMS.ViewModels.Core.Base.Order;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Managers;
using OMS.ViewModels.Packing.CaseAllocation.Models;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;

namespace OMS.ViewModels.ItemReceipt.Edit
{
  public partial class ItemReceiptViewModel : BaseOrderWithCustomDataViewModel<ItemReceiptModel, ItemReceiptItemModel, ItemReceiptItemViewModel>, IOrderViewModel, IHandleEscOrder, IAskAndQuickSaveViewModel<ItemReceiptModel>, IContainsMarkerDetailedPanel
  {
        /// <summary>
        /// A row belongs to the item when its OrderItemId equals the item's Id, or, for rows with
        /// no OrderItemId yet, when its OrderItemUniqueIdentifier matches. Only rows of freight
        /// type Case are included.
        /// </summary>
        public void ShowCaseAllocation(ItemReceiptItemViewModel itemViewModel)
        {
            var packingItems = PackingItems.Where(x => x.IsCaseAllocation() &&
                                                                  (x.OrderItemId.HasValue && x.OrderItemId.Value == itemViewModel.Model.Id || x.OrderItemId == null && x.OrderItemUniqueIdentifier == itemViewModel.Model.UniqueIdentifier) &&
                                                                  x.FreightPacking.Type == FreightPackingType.Case)
                                                        .ToList();

            var caseAllocationItems = packingItems.Select(x => new CaseAllocationItemModel
            {
                UniqueIdentifier = x.UniqueIdentifier,
                Qty = x.Qty,
                CaseIndex = x.CaseIndex,
            }).ToList();

            // ReceivedQty and QtyCasePack must both have values here, because Nullable.Value
            // throws on null. The dialog reads this InputModel, so it must be set before the call
            // below.
            ViewParams["InputModel"] = new CaseAllocationInputModel
            {
                Cases = caseAllocationItems,
                Qty = itemViewModel.ReceivedQty.Value,
                MaxCaseQty = itemViewModel.QtyCasePack.Value,
                IsView = IsView,
            };

            var dialogResult = _navigationExplorer.ShowCaseAllocation();

            // If the dialog returns no list, for example on cancel, the packing rows stay
            // unchanged.
            if (dialogResult.HasOutputResult<IList<CaseAllocationItemModel>>())
            {
                var updatedCaseValues = dialogResult.GetOutputResult<IList<CaseAllocationItemModel>>();

                foreach (var itemQty in updatedCaseValues)
                {
                    // Results are matched back by UniqueIdentifier to the rows sent in, so only
                    // existing rows get new quantities. First throws if a returned identifier is
                    // not among them.
                    packingItems.First(x => x.UniqueIdentifier == itemQty.UniqueIdentifier).Qty =
                        itemQty.Qty;
                }
            }
        }

        /// <summary>
        /// Enabled when at least one case-allocation row already has a case index.
        /// </summary>
        private bool CanPrintCaseLabels(BaseChildControl window)
        {
            return PackingItems != null && PackingItems.Any(x => x.IsCaseAllocation() && x.CaseIndex != null);
        }

        #region ShowAddLotCommand
        private bool CanShowAddLot()
        {
            if (SelectedItem == null || SelectedItem.IsEmptyItem)
            {
                return false;
            }

            // Once processed, the dialog opens read-only, so it is only offered when the item
            // already has non-case rows to show.
            if (Status == ItemReceiptStatus.Processed)
            {
                var selectedItemsPackingItems = SelectedItem.Id.HasValue
                                                    ? PackingItems?.Where(x => x.OrderItemId == SelectedItem.Id && !x.IsCaseAllocation()).ToList()
                                                    : PackingItems?.Where(x => x.OrderItemUniqueIdentifier == SelectedItem.Model.UniqueIdentifier && !x.IsCaseAllocation()).ToList();

                if (selectedItemsPackingItems == null || selectedItemsPackingItems.Count == 0)
                {
                    return false;
                }
            }

            return true;
        }

        private async Task ShowAddLotInternalAsync()
        {
            if (SelectedItem == null || SelectedItem?.CanShowLots == false)
            {
                return;
            }

            await ShowAddLot(SelectedItem);
        }

        /// <summary>
        /// Returns false when the item can't show lots, when the command is already running, when a
        /// processed receipt has no rows, or when the dialog does not end with OK. Otherwise it
        /// returns true, even if the dialog produced no rows.
        /// </summary>
        public async Task<bool> ShowAddLot(ItemReceiptItemViewModel orderItem)
        {
            if (orderItem == null || orderItem?.CanShowLots == false)
            {
                return false;
            }

            // Blocks a second concurrent run of the same command, such as a double click, before
            // it is marked as running below.
            if (!string.IsNullOrEmpty(nameof(ShowAddLotCommand)) &&
                !_commandExecutionManager.CheckCommandCanExecute(nameof(ShowAddLotCommand)))
            {
                return false;
            }

            try
            {
                _commandExecutionManager.SetCommandRunning(nameof(ShowAddLotCommand));

                // Rows are chosen by Id for saved items and by UniqueIdentifier for items without
                // an Id. Case-allocation rows are left out because ShowCaseAllocation handles
                // them.
                var selectedItemsPackingItems = orderItem.Id.HasValue
                    ? PackingItems?.Where(x => x.OrderItemId == orderItem.Id && !x.IsCaseAllocation()).ToList()
                    : PackingItems?.Where(x => x.OrderItemUniqueIdentifier == orderItem.Model.UniqueIdentifier && !x.IsCaseAllocation()).ToList();

                if (Status == ItemReceiptStatus.Processed &&
                    (selectedItemsPackingItems == null || selectedItemsPackingItems.Count == 0))
                {
                    return false;
                }

                // The list is null when PackingItems is null, so the dialog then starts with no
                // rows.
                ViewParams["InputModel"] = selectedItemsPackingItems?.Select(x => (PackingItemBase)x).ToList();
                ViewParams["CanEdit"] = !(Status == ItemReceiptStatus.Processed);
                ViewParams["TotalUnits"] = orderItem.ReceivedQty;
                ViewParams["ItemId"] = orderItem.SelectedItem?.Id;
                ViewParams["AllowUpdateTotalUnits"] = true;
                ViewParams["RowNumber"] = orderItem.RowOrderNumber;
                ViewParams["PackageRule"] = orderItem.SelectedCartonCBMRule;
                ViewParams["WarehouseId"] = Warehouse?.Id;

                var dialogResult = _navigationExplorer.ShowManageReceivingDialog();
                var dialogResultInfo = dialogResult?.GetOutputResult<MessageBoxResult>();

                // A null dialog result also lands here, because it does not equal OK.
                if (dialogResultInfo != MessageBoxResult.OK)
                {
                    return false;
                }

                var updatedPackingItems = ViewParams.Get<List<PackingItemBase>>("OutputParameter")
                    .DeepClone<List<PackingItemBase>, List<ItemReceiptPackingItemDto>>();

                var freightPackingAllowedGreaterQty =
                    ViewParams.Get<decimal?>("AllowedGreaterQty");

                if (updatedPackingItems != null)
                {
                    IsChanged = true;

                    // Rows with a null Qty count as 0. For example, rows of 10, null and 5 total
                    // 15, so a ReceivedQty of 20 triggers the confirmation to lower it to 15.
                    var freightPackingQty = updatedPackingItems.Sum(x => x.Qty ?? 0);

                    if (freightPackingQty < orderItem.ReceivedQty)
                    {
                        var dialogResultConfirm = _messageDialog.Show(Resources.Dictionary.m_ManagePallets_DecreaseQtyOnIRC, MessageType.Warning, MessageBoxButton.YesNo);

                        if (dialogResultConfirm == MessageBoxResult.Yes)
                        {
                            orderItem.ReceivedQty = freightPackingQty;
                        }
                    }
                    else if (freightPackingAllowedGreaterQty.HasValue)
                    {
                        orderItem.ReceivedQty = freightPackingAllowedGreaterQty;
                    }

                    foreach (var item in updatedPackingItems)
                    {
                        // Both keys are stamped so the Id and UniqueIdentifier filters used
                        // elsewhere find these rows whether or not the item is saved.
                        item.OrderItemId = orderItem.Id;
                        item.OrderItemUniqueIdentifier = orderItem.Model.UniqueIdentifier;
                    }

                    // Replaces this item's non-case rows with the dialog output, keeping its case
                    // allocations; matching follows the same Id-or-UniqueIdentifier rule as the
                    // selection above.
                    if (PackingItems != null)
                    {
                        if (orderItem.Id.HasValue)
                        {
                            // Where plus ToList builds a new list without this item's old non-case
                            // rows, and AddRange below appends the replacements to it.
                            PackingItems = PackingItems.Where(x => x.OrderItemId != orderItem.Id || x.IsCaseAllocation()).ToList();
                        }
                        else
                        {
                            PackingItems = PackingItems.Where(x => x.OrderItemUniqueIdentifier !=
                                                                   orderItem.Model.UniqueIdentifier || x.IsCaseAllocation()).ToList();
                        }

                        PackingItems.AddRange(updatedPackingItems);
                    }
                    else
                    {
                        PackingItems = new List<ItemReceiptPackingItemDto>(updatedPackingItems);
                    }

                    // The total is recomputed from the merged list and ReceivedQty is capped at
                    // it. In the example above, answering No leaves ReceivedQty at 20, and this
                    // step then sets it to 15.
                    var selectedItemFreightPackingItemsQty = PackingItems.Where(x => !x.IsCaseAllocation() && (orderItem.Id is not null ?
                                                                                             x.OrderItemId == orderItem.Id
                                                                                              : x.OrderItemUniqueIdentifier == orderItem.Model.UniqueIdentifier))
                                                        .Sum(x => x.Qty ?? 0);

                    if (orderItem.ReceivedQty > selectedItemFreightPackingItemsQty)
                    {
                        orderItem.ReceivedQty = selectedItemFreightPackingItemsQty;
                    }

                    // This runs after PackingItems is updated, so the scan log sees the final
                    // rows, and its result becomes the item's ScannedQty.
                    orderItem.ScannedQty = await CreateScanLogForExtraPallets(orderItem, updatedPackingItems);
                    // These properties depend on the packing rows, so the UI is told to refresh
                    // them.
                    orderItem.RaisePropertyChanged(() => orderItem.LotNumber);
                    orderItem.RaisePropertyChanged(() => orderItem.ShowLotsQtyError);
                    orderItem.RaisePropertyChanged(() => orderItem.CanShowLots);
                }

                // This runs after every OK result, including one where the dialog returned no
                // rows.
                orderItem.CheckScannedQty();
            }
            finally
            {
                // This runs on early returns and exceptions too, so the command can be used again
                // afterwards.
                _commandExecutionManager.SetCommandFinished(nameof(ShowAddLotCommand));
            }

            return true;
        }
        #endregion
    }
}
