/*
 * Turns the result of the item marker wizard into receipt lines, and also handles serial-number
 * search and upload, packing-row matching, the check that enables warehouse info, and several
 * command properties. When the wizard names an existing line, MarkerDetailedPanelSaveInternal
 * rebuilds that line's dimension group in place. Otherwise it adds one new group per dimension
 * combination, each with a header line. Either way it finishes by renumbering rows and recomputing
 * totals over the shared OrderItems collection.
 */
using System.Collections.ObjectModel;
using System.Windows;
using MireDex.Client.Commands;
using Flurl;
using OMS.Client.Data;
using OMS.Domain.Models.ItemReceipt;
using OMS.Domain.Models.ProductionRequest;
using OMS.Domain.Models.Schedule.Common.Interfaces;
using OMS.Reports;
using OMS.Resources;
using OMS.Shared.Common.Enums;
using OMS.ViewModels.Core.Base;
using OMS.Models.Shared.Dictionaries.Currency;
using OMS.Models.Shared.Dictionaries.Pallet;
using OMS.Models.Shared.Packing;
using OMS.Models.Shared.ScanLogHistory;
using OMS.Models.Shared.Item.SellingItem;
using OMS.UnitOfMeasure.Models.Enums;
using OMS.View.Core.Extensions;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Base.Order;
using OMS.Models.Shared.Dictionaries.Dimension;
using Microsoft.VisualStudio.Threading;
using MireDex.Client.Extensions;
using OMS.Models.Shared.Item.Item;
using OMS.ViewModels.Core.Base.Order.OrderItem;
using OMS.ViewModels.Core.AttachFiles;
using OMS.ViewModels.Core.Base.Interfaces.Order;

namespace OMS.ViewModels.ItemReceipt.Edit
{
    public partial class ItemReceiptViewModel : BaseOrderWithCustomDataViewModel<
            Domain.Models.ItemReceipt.ItemReceiptModel, Domain.Models.ItemReceipt.ItemReceiptItemModel,
            ItemReceiptItemViewModel>, IOrderViewModel, IHandleEscOrder,
        IAskAndQuickSaveViewModel<Domain.Models.ItemReceipt.ItemReceiptModel>, IContainsMarkerDetailedPanel
    {
        private async Task MarkerDetailedPanelSaveInternal(ItemMarkerWizardResultModel model)
        {
            // Wizard rows without an id are dropped and duplicate ids are collapsed, so only one
            // catalogue lookup is made per distinct item.
            var sellingIds = model.Items
                .Where(x => x.Id.HasValue)
                .Select(c => c.Id.Value)
                .Distinct()
                .ToList();

            // If no wizard row has an id, nothing changes, and rows are not renumbered or totals
            // recomputed.
            if (sellingIds.Count == 0)
            {
                return;
            }
            
            var items =
                await _itemService.LoadSellingItemsByIds(new LoadSellingItemsByIdsModel
                {
                    Ids = sellingIds,
                    UomType = UnitOfMeasureBusinessObjectType.ReceivingRequestsLine,
                    VendorId = SelectedVendor?.Id,
                    WarehouseId = Warehouse?.Id
                });
            
            // A non-empty line identifier means the wizard edited an existing group. Otherwise its
            // rows become new groups.
            if (model.ItemUniqueIdentifier != null && model.ItemUniqueIdentifier.Value != Guid.Empty)
            {
                var changedItem = OrderItems.FirstOrDefault(x => x.Model.UniqueIdentifier.Equals(model.ItemUniqueIdentifier));
                if (changedItem != null)
                {
                    var groupItems = GetDimensionGroupItems(changedItem);
                    // The group's first position is taken before any deletion, so it can still
                    // place new lines when every existing member is removed.
                    var groupStartIndex = OrderItems.IndexOf(groupItems.FirstOrDefault() ?? changedItem);

                    // Group lines whose item is no longer among the wizard rows are deleted. For
                    // example, with a group A, B, C and wizard rows B, C, D, line A is removed.
                    var forRemove = groupItems
                        .Where(x => model.Items.All(c => c.Id != x.SelectedItem.Id)).ToList();

                    if (forRemove.Any())
                    {
                        DeleteItems(forRemove);
                        groupItems = groupItems.Except(forRemove).ToList();
                    }

                    var newModels = new List<ItemReceiptItemViewModel>();

                    foreach (var itemModel in model.Items)
                    {
                        // An item that is already in the group only has its received quantity
                        // overwritten, so no duplicate line is created. In the example, B and C
                        // are updated.
                        var existModel = groupItems.FirstOrDefault(x => x.SelectedItem.Id == itemModel.Id);
                        if (existModel != null)
                        {
                            existModel.ReceivedQty = itemModel.Qty;
                            continue;
                        }

                        var currentSelectedItem = items.FirstOrDefault(x => x.Id == itemModel.Id);
                        // Builds a line for an item that is new to the group, such as D in the
                        // example. Initialize is started but not awaited, so the item and quantity
                        // set below do not wait for it to finish.
                        var dimensionGroupItem = DependencyLocatorBase.Initialize<ItemReceiptItemViewModel>();
                        dimensionGroupItem.ParentViewModel = this;
                        dimensionGroupItem.IsEmptyItem = true;
                        dimensionGroupItem.CanChangeItem = !Model.FromProduction && !IsView && !Model.FromTransfer;
                        dimensionGroupItem.Initialize().Forget();
                        dimensionGroupItem.SelectedItem = currentSelectedItem;
                        dimensionGroupItem.ReceivedQty = itemModel.Qty;
                        dimensionGroupItem.IsDimensionGroupItem = true;
                        newModels.Add(dimensionGroupItem);
                    }

                    var lastGroupItem = groupItems.LastOrDefault();
                    // New lines go directly after the last surviving group line. If none survive,
                    // index is one before the recorded start, so the +1 below inserts them at that
                    // start.
                    var index = lastGroupItem != null ? OrderItems.IndexOf(lastGroupItem) : groupStartIndex - 1;
                    OrderItems.InsertRange(newModels, index + 1);

                    groupItems.AddRange(newModels);

                    // Only the last line of the group carries the subtotal flag, so any earlier
                    // flag is cleared first. In the example, D ends up as the subtotal line.
                    foreach (var orderItem in groupItems.Where(x => x.IsSubtotal))
                    {
                        orderItem.IsSubtotal = false;
                    }

                    var lastOrderItem = groupItems.LastOrDefault();
                    if (lastOrderItem != null)
                    {
                        lastOrderItem.IsSubtotal = true;
                    }
                }
            }
            else
            {
                // Wizard rows that share the same other-dimension values form one group, and each
                // group becomes its own block of lines.
                var newModels = model.Items.GroupBy(x => x.OtherDimensionsGroup);

                foreach (var newModel in newModels)
                {
                    var viewModels = new List<ItemReceiptItemViewModel>();

                    foreach (var itemModel in newModel)
                    {
                        var currentSelectedItem = items.FirstOrDefault(x => x.Id == itemModel.Id);
                        
                        var dimensionGroupItem = DependencyLocatorBase.Initialize<ItemReceiptItemViewModel>();
                        dimensionGroupItem.ParentViewModel = this;
                        dimensionGroupItem.IsEmptyItem = true;
                        dimensionGroupItem.CanChangeItem = !Model.FromProduction && !IsView && !Model.FromTransfer;
                        dimensionGroupItem.Initialize().Forget();
                        dimensionGroupItem.SelectedItem = currentSelectedItem;
                        dimensionGroupItem.ReceivedQty = itemModel.Qty;
                        dimensionGroupItem.IsDimensionGroupItem = true;
                        viewModels.Add(dimensionGroupItem);
                    }
                    
                    // A block is inserted before the first line flagged as empty, or appended if
                    // there is no such line.
                    var emptyItem = OrderItems.FirstOrDefault(x => x.IsEmptyItem);

                    if (emptyItem == null)
                    {
                        OrderItems.AddRange(viewModels);
                    }
                    else
                    {
                        var index = OrderItems.IndexOf(emptyItem);
                        OrderItems.InsertRange(viewModels, index);
                    }

                    var firstModel = viewModels.FirstOrDefault();
                    if (firstModel != null)
                    {
                        // The header line is built from the block's first line and its dimension
                        // key, and the last line in the block is marked as the subtotal.
                        await InsertHeaderLine(firstModel, newModel.Key);

                        viewModels.Last().IsSubtotal = true;
                    }
                }
            }
            
            // This runs after both branches, and also when the edited line was not found, so row
            // numbers and totals always match the collection.
            UpdateRowNumbers();
            UpdateTotal();
        }

        private void OpenLotSerialNumbers()
        {
            // The receipt number is stored with the drop-ship postfix removed, and this happens
            // before the search dialog opens.
            ViewParams["ItemReceiptNumber"] = Model.Number.Replace(OMS.Shared.Common.Helpers.NumberHelper.DropShipPostfix, string.Empty);
            _navigationExplorer.ShowSearchSerialNumbersDialog();
        }
        private async Task UploadSerialNumbers()
        {
            await _uploadSerialNumbersManager.UploadAsync();
            // Nothing is reported when the upload produced no values.
            if (_uploadSerialNumbersManager.HasValues())
            {
                // Uploaded values are saved, and the cache cleared, only for a receipt that
                // already has an id. For an unsaved receipt they stay cached in the manager, yet
                // the success message is still shown.
                if (Model.Id.HasValue)
                {
                    await _uploadSerialNumbersManager.SaveAsync();
                    _uploadSerialNumbersManager.CleanCache();
                }

                _messageDialog.Show(OMS.Resources.Dictionary.m_SuccessfullyUploaded, MessageType.Info);
            }
        }


        


        /// <summary>
        /// A row matches only when the order line identifier, location, pallet, expiry and case-pack size
        /// all agree. Two nulls count as equal, so a row without a location matches a log without
        /// one. The freight packing id is used in place of the pallet id when it is present.
        /// </summary>
        private bool FindExistingPackingItem(ItemReceiptPackingItemDto packingItem, ScanExceptionDto scanLog, Guid? uniqueIdentifier)
        {
            // Because the freight packing id takes precedence over the pallet id, a row with
            // freight packing 7 and pallet 3 matches only a log whose PalletId is 7.
            return packingItem.OrderItemUniqueIdentifier == uniqueIdentifier &&
                   packingItem.InventoryLocation?.Id == scanLog.Location?.Id &&
                   ((packingItem.FreightPacking?.Id ?? packingItem.Pallet?.Id) == scanLog.PalletId) &&
                   packingItem.ExpirationDate == scanLog.ExpirationDate &&
                   packingItem.QtyCasePack == scanLog.QtyCasePack;
        }




        private bool CanOpenItemWarehouseInfo(ItemReceiptItemViewModel itemViewModel)
        {
            if (itemViewModel is null)
            {
                return false;
            }

            // Warehouse info opens only for a line that has at least one not-received sale order
            // entry and a received quantity above zero. A missing list counts as zero entries.
            if ((itemViewModel.Model.NotReceivedSaleOrderQtyInfo?.Count ?? 0) > 0 && itemViewModel.ReceivedQty > 0)
            {
                return true;
            }

            return false;
        }
        



        #region Commands
        public DelegateCommand ShowAllocationCommand => GetCommand(() => this.ShowAllocationCommand, ShowAllocation);

        /// <summary>
        /// Price details can be opened only while the receipt has linked sale orders.
        /// </summary>
        public DelegateCommand ShowPriceDetailsCommand => GetCommand(
            () => this.ShowPriceDetailsCommand,
            ShowPriceDetails,
            () => this.HasLinkedSaleOrders);

        public DelegateCommand AttachFilesCommand => GetCommand(() => this.AttachFilesCommand, AttachFiles);
        
        /// <summary>
        /// Setting the last price is asynchronous and is enabled only in drop-ship mode.
        /// </summary>
        public SimpleAsyncDelegateCommand SetLastPriceCommand =>
            GetAsyncCommand(() => SetLastPriceCommand, SetLastPrice, () => this.IsDropShipMode);
        
        #endregion






    }
}
