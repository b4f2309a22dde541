/*
 * Applies item-marker wizard results to the receipt's line grid and exchanges the receipt's lines
 * with the scan window. A marker result first loads selling items by their ids. When the result
 * names an existing row, only that row's dimension group is updated in place. Otherwise each
 * dimension group in the result becomes a new block of rows with a header line, and the block's
 * last row is flagged as subtotal. Both paths end by renumbering rows and recomputing totals.
 * Scanning saves the receipt when needed, passes the lines to the scan window through ViewParams
 * and applies whatever the window returns.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DevExpress.Xpf.Docking;
using Microsoft.VisualStudio.Threading;
using OMS.Core.Base.Helpers;
using OMS.Domain.Extensions;
using OMS.Domain.Models.Item;
using OMS.Domain.Models.ItemReceipt;
using OMS.Domain.Models.OrderDescription;
using OMS.Domain.Models.ProductionRequest;
using OMS.Domain.Models.Schedule;
using OMS.Domain.Models.Schedule.Common.Interfaces;
using OMS.Managers;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Enums.ItemReceipt;
using OMS.Models.Shared.Item;
using OMS.Models.Shared.Item.SellingItem;
using OMS.Shared.Common.Enums;
using OMS.UnitOfMeasure.Models.Enums;
using OMS.Utils;
using OMS.View.Core;
using OMS.View.Core.Extensions;
using OMS.ViewModels.Core.Base.Interfaces.Order;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Item.ScanLogHistory.DetailedPanels.Models;
using OMS.ViewModels.PurchaseOrder;
using OMS.ViewModels.Core.Base.Interfaces;
using OMS.ViewModels.Core.Base.Order;
using OMS.ViewModels.Core.Base.Order.OrderItem;
using Nest;
using Newtonsoft.Json;
using OMS.ViewModels.PurchaseOrder.Models;
using OMS.Core;
using PdfSharp.Pdf;
using PdfSharp.UniversalAccessibility.Drawing;
using NLog;
using OMS.Models.Shared.Dictionaries.Dimension;

namespace OMS.ViewModels.ItemReceipt.Edit
{
    public partial class ItemReceiptViewModel
        : BaseOrderWithCustomDataViewModel<ItemReceiptModel, ItemReceiptItemModel, ItemReceiptItemViewModel>, IOrderViewModel, IHandleEscOrder,
            IAskAndQuickSaveViewModel<ItemReceiptModel>, IContainsMarkerDetailedPanel
    {
        /// <summary>
        /// The input of the scan window, which it reads from ViewParams under this name.
        /// </summary>
        private ScanItemsInputModel InputModel => ViewParams.Get<ScanItemsInputModel>(nameof(InputModel));

        private async Task LoadAndApplyItemMarkerServiceResult(ItemMarkerWizardResultModel model)
        {
            // Result entries without an Id are left out of the load, and duplicate ids are loaded
            // once.
            var ids = model.Items.Where(x => x.Id.HasValue).Select(c => c.Id!.Value).Distinct().ToList();
            // With no ids the grid is left as it is, and row numbers and totals are not recomputed
            // either.
            if (ids.Count == 0)
            {
                return;
            }

            var loadData = new LoadSellingItemsByIdsModel
            {
                Ids = ids,
                UomType = UnitOfMeasureBusinessObjectType.ItemReceipt,
                VendorId = SelectedVendor?.Id,
                WarehouseId = Warehouse?.Id
            };
            var items = await _itemService.LoadSellingItemsByIds(loadData);

            // A non-empty identifier means the wizard edited an existing group. If no row carries
            // that identifier, nothing is added, but rows are still renumbered and totals updated
            // before returning.
            if (model.ItemUniqueIdentifier is not null && model.ItemUniqueIdentifier != Guid.Empty)
            {
                var itemRow = OrderItems.FirstOrDefault(x => x.ResultItemMarker?.ItemUniqueIdentifier == model.ItemUniqueIdentifier);
                if (itemRow is not null)
                {
                    var groupItems = GetDimensionGroupItems(itemRow);
                    // Rows with no selected item or no item id are removed first, so the later
                    // `SelectedItem!.Id` lookup never meets a null item.
                    var toDelete = groupItems.Where(x => x.SelectedItem?.Id is null).ToList();
                    if (toDelete.Any())
                    {
                        DeleteItems(toDelete);
                        groupItems = groupItems.Except(toDelete).ToList();
                    }

                    var addItems = new List<ItemReceiptItemViewModel>();
                    foreach (var itemModel in model.Items)
                    {
                        // Matching is by item id, and a match overwrites the quantity rather than
                        // adding to it. Lines added in this loop are not searched, so two result
                        // entries with the same new id produce two new rows.
                        var sameItem = groupItems.FirstOrDefault(x => x.SelectedItem!.Id == itemModel.Id);
                        if (sameItem is not null)
                        {
                            sameItem.ReceivedQty = itemModel.Qty;
                        }
                        else
                        {
                            var item = items.FirstOrDefault(x => x.Id == itemModel.Id);
                            var orderItem = Initialize<ItemReceiptItemViewModel>();
                            orderItem.ParentViewModel = this;
                            orderItem.IsEmptyItem = true;
                            // Lines can't have their item changed in view mode or on receipts
                            // created from production or transfer.
                            orderItem.CanChangeItem = !Model.FromProduction && !IsView && !Model.FromTransfer;
                            // Initialization is started without awaiting it, so the item and
                            // quantity are set while it may still be running.
                            orderItem.Initialize().Forget();
                            orderItem.SelectedItem = item;
                            orderItem.ReceivedQty = itemModel.Qty;
                            orderItem.IsDimensionGroupItem = true;
                            addItems.Add(orderItem);
                        }
                    }

                    var lastRow = groupItems.LastOrDefault();
                    // New rows go directly after the group's current last row: a group at indices
                    // 4–6 receives its new rows from index 7.
                    var rowNumber = OrderItems.IndexOf(lastRow);

                    OrderItems.InsertRange(addItems, rowNumber + 1);
                    groupItems.AddRange(addItems);


                    // Only one row per group keeps the subtotal flag. It is cleared everywhere and
                    // then set on the group's last row, which after the insert may be a newly
                    // added one.
                    var subTotalRows = groupItems.Where(x => x.IsSubtotal);
                    foreach (var row in subTotalRows)
                    {
                        row.IsSubtotal = false;
                    }

                    var subTotalRow = groupItems.LastOrDefault();
                    if (subTotalRow is not null)
                    {
                        subTotalRow.IsSubtotal = true;
                    }
                }

                UpdateRowNumbers();
                UpdateTotal();
                return;
            }

            // Without an identifier, each distinct OtherDimensionsGroup value becomes its own
            // block of rows.
            var modelsByCategory = model.Items.GroupBy(x => x.OtherDimensionsGroup);
            foreach (var group in modelsByCategory)
            {
                var addItems = new List<ItemReceiptItemViewModel>();
                foreach (var itemModel in group)
                {
                    var item = items.FirstOrDefault(x => x.Id == itemModel.Id);
                    var orderItem = Initialize<ItemReceiptItemViewModel>();
                    orderItem.ParentViewModel = this;
                    orderItem.IsEmptyItem = true;
                    orderItem.CanChangeItem = !Model.FromProduction && !IsView && !Model.FromTransfer;
                    orderItem.Initialize().Forget();
                    orderItem.SelectedItem = item;
                    orderItem.ReceivedQty = itemModel.Qty;
                    orderItem.IsDimensionGroupItem = true;
                    addItems.Add(orderItem);
                }

                // The block goes in at the first row flagged IsEmptyItem and pushes that row down.
                // For example, with that row at index 3, a two-row block fills indices 3–4 and the
                // flagged row moves to 5. When no row is flagged, the block is appended.
                var existsEmptyItem = OrderItems.FirstOrDefault(x => x.IsEmptyItem);
                if (existsEmptyItem is null)
                {
                    OrderItems.AddRange(addItems);
                }
                else
                {
                    var rowNumber = OrderItems.IndexOf(existsEmptyItem);
                    OrderItems.InsertRange(addItems, rowNumber);
                }

                var firstRow = addItems.FirstOrDefault();
                if (firstRow is not null)
                {
                    // The header line is built from the block's first row and the group key, and
                    // the block's last row is marked as its subtotal.
                    await InsertHeaderLine(firstRow, @group.Key);
                    addItems.Last().IsSubtotal = true;
                }
            }

            UpdateRowNumbers();
            UpdateTotal();
        }

/// <summary>
/// Handler for the scan command: it builds the scan input, opens the scan window and applies its
/// result.
/// </summary>
private async Task _scanItemsCommand()
        {
            var inputModel = await SaveAndGetScanItemsInput();
            // Stored under the name the InputModel property reads, so the scan window's input
            // comes from ViewParams.
            ViewParams[nameof(InputModel)] = inputModel;

            var outputModel = _navigationExplorer.ShowScanItems().GetOutputResult<ScanItemModel>();
            // A null result leaves the receipt unchanged and unsaved. Otherwise the scanned items
            // are applied and the receipt is saved and reloaded.
            if (outputModel is not null)
            {
                await ApplyScannedItems(outputModel);
                await SaveAndReload();
            }
        }

        /// <summary>
        /// The receipt's lines as the scan window and the scan panel take them.
        /// </summary>
        private async Task<ScanItemsInputModel> SaveAndGetScanItemsInput()
        {
            // A save is needed first whenever the receipt or any filled line has no id yet,
            // because the models below dereference both the line ids and the receipt id.
            if (Items.Any(x => x.IsEmptyItem == false && x.Model.Id is null) || Model.Id is null)
                await SaveAndReload();

            // Empty lines are skipped. OrderQty falls back from the original quantity to the
            // received quantity and then to 1: OriginalQty null with ReceivedQty 5 gives 5, and
            // both null gives 1.
            var listItems = Items.Where(x => !x.IsEmptyItem).Select(x => new ScanItemModel()
            {
                BusinessObjectType = BusinessObjectType.ItemReceiptItem,
                ItemId = x.Model.Item.Id!.Value,
                Name = x.Model.Item.Name,
                Description = x.Descriptions.FirstOrDefault(d => d.ShowAsDefault)?.Text,
                OrderQty = x.OriginalQty ?? x.ReceivedQty ?? decimal.One,
                EntityId = x.Model.Id!.Value,
                EntityType = BusinessObjectType.ItemReceiptItem,
                Location = x.SelectedLocation,
                UnitOfMeasure = x.SelectedUnitOfMeasure,
                CasePack = x.CasePack,
                QtyCasePack = x.QtyCasePack,
                CasePerPallet = x.CasePerPallet,
                NumberOfPallets = x.NumberOfPallets,
            }).ToList();

            // Applying scans is offered only while the receipt's status is not Complete.
            var inputModel = new ScanItemsInputModel
            {
                Items = listItems,
                EntityType = BusinessObjectType.ItemReceiptItem,
                WarehouseId = Warehouse?.Id,
                OrderId = Model.Id!.Value,
                OrderType = BusinessObjectType.ItemReceipt,
                IsVendorMode = true,
                CanApply = Status != ItemReceiptStatus.Complete
            };

            return inputModel;
        }
    }
}
