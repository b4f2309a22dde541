using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using Microsoft.VisualStudio.Threading;
using OMS.Controls.Helpers;
using OMS.Domain.Models.ProductionRequest;
using OMS.Domain.Models.Schedule.Common.Interfaces;
using OMS.Shared.Common.Enums.PurchaseOrder;
using OMS.UnitOfMeasure.Models.Enums;
using OMS.View.Core.Extensions;
using OMS.ViewModels.Core.Base.Interfaces;
using OMS.ViewModels.Core.Base.Interfaces.Order;
using OMS.ViewModels.Core.Base.Order;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Schedule.Production.ProductionSchedule.CreateProductionMarkeredRequestPanel.Base.Models;
using OMS.ViewModels.Vendor.DetailedPanels.Interfaces;

namespace OMS.ViewModels.PurchaseOrder.Edit
{
    public partial class PurchaseOrderViewModel : BaseOrderWithCustomDataViewModel<Domain.Models.PurchaseOrders.PurchaseOrderModel, Domain.Models.PurchaseOrders.PurchaseOrderItemShortModel,
	    PurchaseOrderItemViewModel>,
        IAddVendorItemsViewModel,
        IContainsMarkerDetailedPanel,
        IInvoiceDetailedPanelParent,
        IHandleEscOrder,
        IAskAndQuickSaveViewModel<Domain.Models.PurchaseOrders.PurchaseOrderModel>
    {
		/// <summary>
		/// Bulk create non existing items
		/// </summary>
		private async void BulkCreate()
		{
			// Get items where not has linked item and name specified and not empty item
			var selectedItems = OrderItems.Where(x => x.Selected && !x.Model.ItemId.HasValue && !string.IsNullOrEmpty(x.NewItemName) && !x.IsEmptyItem).ToList();

			// Create bulk models
			var bulkCreateItems = selectedItems.Select(x =>
			{
				return new OMS.Models.Shared.Item.Item.Params.BulkCreateItemsModel()
				{
					ItemName = x.NewItemName,
					Description = x.Descriptions?.FirstOrDefault()?.Text,
					ItemCost = x.ItemCost
				};
			}).ToList();

			// Bulk create items
			var newItemIds = await _itemService.BulkCreate(bulkCreateItems);

			// Load management items
			var loadedItems = await _itemService.LoadSellingItemsByIds(new OMS.Models.Shared.Item.SellingItem.LoadSellingItemsByIdsModel()
			{
				Ids = newItemIds.Select(x => x).ToList(),
				UomType = UnitOfMeasureBusinessObjectType.Item,
				WarehouseId = SelectedWarehouse?.Id,
				VendorId = SelectedVendor?.Id
			});


			// Update rows 
			foreach (var item in loadedItems)
			{
				// Rows are matched back to created items by name, so two selected rows with the
				// same new name both resolve to the first row found and the other stays unlinked.
				var row = selectedItems.FirstOrDefault(x => x.NewItemName == item.Name);
				if (row != null)
				{
					// Rows whose name does not match any loaded item keep no item id.
					await row.SetItemAsync(item, true, true, false);
				}
			}

			UpdateTotal();
		}

		private void BulkRoundUp()
		{
			// Empty placeholder rows are skipped; rows with CanChangeQty false are still passed to
			// Roundup.
			var rows = OrderItems.Where(x => !x.IsEmptyItem);
			foreach (var row in rows)
			{
				row.Roundup();
			}
		}

		/// <summary>
		/// The "Round up item" button: rounds the chosen line as the bulk round up rounds each line.
		/// </summary>
		private void RoundUpSelectedItem(PurchaseOrderItemViewModel item)
		{
			if (item is { IsEmptyItem: false })
			{
				item.Roundup();
			}
		}

		private async Task<bool> RoundUpItem(PurchaseOrderItemViewModel item)
		{
			// A false return tells the caller the focus change was not a real edit, so nothing is
			// rounded.
			if (LostFocusHelper.IsNotCorrectTextEditLostFocus())
				return false;

			if (UseCartons && AutomaticallyRoundUpQty && item.CanChangeQty && !item.IsEmptyItem)
			{
				// The one-second delay lets the edited quantity be committed before rounding it up
				// to cartons.
				await Task.Delay(1000);
				item.Roundup();
			}

			return true;
		}

		private void ViewVendorItems()
		{
			if (SelectedVendor?.Id == null)
			{
				return;
			}

			VendorLinkedItemsPanelViewModel.Show(SelectedVendor.Id.Value);
		}

		private bool CanViewVendorItems()
		{
			if (SelectedVendor == null)
				return false;

			return SelectedVendor.Id != null;
		}

		private async void Split()
		{
			Wait();

			var saved = false;

			// Selection is captured as row indexes before saving, because saving can reset the
			// Selected flags; the indexes assume saving keeps row order and count.
			var selectedIndexes = OrderItems.Where(x => x.Selected)
				.Select(x => OrderItems.IndexOf(x))
				.ToList();

			// A draft has no stored values, so it is quick-saved and always treated as saved.
			if (PurchaseOrderStatus == PurchaseOrderStatus.Draft)
			{
				// Draft status doesn't contain any values, so we should do 'Quick save'
				await DraftSaveAsync(isShowWaitPanel: false);
				saved = true;
			}
			else
			{
				// Passing true saves without closing this panel, so the split can run on the same
				// view model afterwards.
				saved = await SaveInternal(true, closeWindow: false, needRefresh: false);
			}

			// Is not saved error saving, when we can not split not saved order
			if (!saved)
			{
				Wait(false);
				return;
			}

			// Set selected
			foreach (var selectedIndex in selectedIndexes)
			{
				// Reapplying the captured indexes restores the selection the split manager reads.
				OrderItems[selectedIndex].Selected = true;
			}

			// Split order
			await _purchaseOrderSplitManager.SplitByItems();

			// Refresh
			await RefreshInternal();

			// After the refresh only non-empty rows count; zero means every line moved to the new
			// order.
			var rows = OrderItems.Count(x => !x.IsEmptyItem);

			// When no rows are left it means that order was deleted - and close popout
			if (rows == 0)
			{
				_messageDialog.Show("Purchase Order was deleted because all items were moved to a new Purchase Order", MessageBoxButton.OK);
				_navigationExplorer.CloseOwnerByViewModel(this);
			}
			Wait(false);
		}

		public void MarkerDetailedPanelSave(ItemMarkerWizardResultModel model) => MarkerDetailedPanelSaveInternal(model).Forget();
		private async Task MarkerDetailedPanelSaveInternal(ItemMarkerWizardResultModel model)
		{
			// Get items ids from model
			var itemIds = model.Items
				.Where(x => x.Id.HasValue)
				.Select(c => c.Id.Value)
				.Distinct()
				.ToList();

			// When model doesn't contains any items do nothing
			if (itemIds.Count == 0)
			{
				return;
			}

			// Load items
			var items = await _itemService.LoadSellingItemsByIds(new OMS.Models.Shared.Item.SellingItem.LoadSellingItemsByIdsModel()
			{
				Ids = itemIds,
				UomType = UnitOfMeasureBusinessObjectType.Item,
				WarehouseId = SelectedWarehouse?.Id,
				VendorId = SelectedVendor?.Id
			});

			// Check if selected order item not exists in model's items - it mean that item was removed from marker and it should be removed from sale order item too
			if (model.ItemUniqueIdentifier != null && model.ItemUniqueIdentifier != Guid.Empty)
			{
				var selectedSaleOrderItemViewModel = OrderItems
					.FirstOrDefault(x => x.Model.InternalUniqueId.Equals(model.ItemUniqueIdentifier));

				if (selectedSaleOrderItemViewModel != null)
				{
					// Get other associated items
					var curentItemDimensionsGroupItems = GetDimensionGroupItems(selectedSaleOrderItemViewModel);
					// Get items that should be deleted
					var removableItems = curentItemDimensionsGroupItems
						.Where(x => model.Items.All(c => c.Id != x.SelectedItem.Id) && x.PurchaseOrderItemStatus != Shared.Common.Enums.PurchaseOrder.PurchaseOrderItemStatus.Deleted).ToList();

					// Remove items that are not in model's items
					if (removableItems.Any())
					{
						DeleteOrderItemInternal(removableItems);
						curentItemDimensionsGroupItems = curentItemDimensionsGroupItems.Except(removableItems).ToList();
					}

					// Contains newly inserted items - it will use for appending items after update and subtotal position
					var newItems = new List<PurchaseOrderItemViewModel>();

					// Items that should exists in oreder
					foreach (var itemModel in model.Items)
					{
						// Search for existed item
						var existedItem = curentItemDimensionsGroupItems.FirstOrDefault(x => x.SelectedItem.Id == itemModel.Id);

						// When exists - simply set qty and automatically refresh row - because it also subscribed to marker model changes
						if (existedItem != null)
						{
							existedItem.Qty = itemModel.Qty;
						}
						else // When not - insert newly created sale order item
						{
							// matchedItem is null when the load did not return this id, for
							// example a wizard item with no id.
							var matchedItem = items.FirstOrDefault(x => x.Id == itemModel.Id);

							var newSaleOrderItem = DependencyLocatorBase.Initialize<PurchaseOrderItemViewModel>();
							newSaleOrderItem.ParentViewModel = this;
							newSaleOrderItem.Qty = itemModel.Qty;
							newSaleOrderItem.CanChangeQty = CanUpdate;
							// SetItem is started but not awaited; the row may finish loading its
							// item after totals are updated below.
							newSaleOrderItem.SetItem(matchedItem).Forget();
							newSaleOrderItem.IsDimensionGroupItem = true;
							newItems.Add(newSaleOrderItem);

							var collactionLastItem = curentItemDimensionsGroupItems.LastOrDefault();
							// If the group list is empty, IndexOf returns -1 and the row is
							// inserted at position 0.
							var position = OrderItems.IndexOf(collactionLastItem);
							// Each new row goes right after the current last row of the group, so
							// new items keep wizard order and stay above the next group.
							OrderItems.InsertRange(newItems, position + 1);

							// Adding to the group list moves the insertion point for the next new
							// item.
							curentItemDimensionsGroupItems.AddRange(newItems);
						}
					}

					// Update subtotal position
					foreach (var subtotalItem in curentItemDimensionsGroupItems.Where(x => x.IsSubtotal))
					{
						// Only the last row of a group may be the subtotal; flags are cleared
						// first so inserts and deletes cannot leave two.
						subtotalItem.IsSubtotal = false;
					}

					var last = curentItemDimensionsGroupItems.LastOrDefault();
					if (last != null)
					{
						last.IsSubtotal = true;
					}
				}
			}
			else
			{
				// Else - get groups and create units depends of group
				var byDimensionGroups = model.Items.GroupBy(x => x.OtherDimensionsGroup);
				foreach (var byDimensionGroup in byDimensionGroups)
				{
					// Create view models
					var viewModels = new List<PurchaseOrderItemViewModel>();

					foreach (var itemModel in byDimensionGroup)
					{
						var matchedItem = items.FirstOrDefault(x => x.Id == itemModel.Id);
						var saleOrderItem = DependencyLocatorBase.Initialize<PurchaseOrderItemViewModel>();
						saleOrderItem.ParentViewModel = this;
						saleOrderItem.Qty = itemModel.Qty;
						saleOrderItem.CanChangeQty = CanUpdate;
						saleOrderItem.SetItem(matchedItem).Forget();
						saleOrderItem.IsDimensionGroupItem = true;
						viewModels.Add(saleOrderItem);
					}

					// Find empty line for inserting new group, if empty line does not exists - just add it in the end of collection
					var existedEmptyLine = OrderItems.FirstOrDefault(x => x.IsEmptyItem);
					if (existedEmptyLine == null)
					{
						OrderItems.AddRange(viewModels);
					}
					else
					{
						var index = OrderItems.IndexOf(existedEmptyLine);
						OrderItems.InsertRange(viewModels, index);
					}

					// Insert header
					var header = viewModels.FirstOrDefault();
					// Unreachable for a non-empty group, but guards Last() below.
					if (header == null) continue;
					await InsertHeaderLine(header, byDimensionGroup.Key);

					// Marking the last row as subtotal is what lets GetDimensionGroupItems find
					// where this group ends.
					viewModels.Last().IsSubtotal = true;
				}
			}

			// Row numbers are refreshed before totals, since inserts and deletes shift positions.
			UpdateRowNumbers();
			UpdateTotal();
		}

		private void ShowItemMarkerWizard(PurchaseOrderItemViewModel purchaseOrderItemViewModel)
		{
			SaleOrderMarkerWizardPanelViewModel.Warehouse = SelectedWarehouse;

			CreateProductionMarkeredRequestPanelInputModel panelInputModel = null;

			if (purchaseOrderItemViewModel != null)
			{
				var sameItemDimensionsGroupItems = GetDimensionGroupItems(purchaseOrderItemViewModel);
				// Deleted rows are left out so the wizard does not show them back as current
				// quantities.
				panelInputModel = new CreateProductionMarkeredRequestPanelInputModel()
				{
					ItemUniqueIdentifier = purchaseOrderItemViewModel.Model?.InternalUniqueId,
					DimensionGroup = purchaseOrderItemViewModel.DimensionsGroup,
					Items = sameItemDimensionsGroupItems
						.Where(x => x.PurchaseOrderItemStatus != Shared.Common.Enums.PurchaseOrder.PurchaseOrderItemStatus.Deleted)
						.Select(x => new Domain.Models.ProductionRequest.ItemMarkerWizardResultItemModel
					{
						Id = x.SelectedItem.Id,
						Qty = x.Qty
					}).ToList()
				};
			}

			SaleOrderMarkerWizardPanelViewModel.Show(panelInputModel);
		}

		private IList<PurchaseOrderItemViewModel> GetDimensionGroupItems(PurchaseOrderItemViewModel saleOrderItem)
		{
			var items = new List<PurchaseOrderItemViewModel>();

			// If the row is not in the list, IndexOf gives -1 and the scan starts from the first
			// row.
			var index = OrderItems.IndexOf(saleOrderItem);

			// Get all items for current's item dimensions group
			for (var i = index + 1; i < OrderItems.Count; i++)
			{
				var item = OrderItems[i];
				// Empty and item-less rows are skipped but do not end the group; only a subtotal
				// row does.
				if (item.IsEmptyItem || item.SelectedItem == null)
				{
					continue;
				}

				items.Add(item);

				if (item.IsSubtotal)
					break;
			}

			// Sorted by RowOrderNumber, so the result can differ from on-screen order if numbers
			// are stale.
			var sameItemDimensionsGroupItems = items.OrderBy(x => x.RowOrderNumber).ToList();
			return sameItemDimensionsGroupItems;
		}

		private bool CanShowItemMarkerWizard(PurchaseOrderItemViewModel purchaseOrderItemViewModel)
		{
			// The wizard is only offered for Draft, Open and Saved orders.
			var allow = PurchaseOrderStatus is PurchaseOrderStatus.Draft or PurchaseOrderStatus.Open
				or PurchaseOrderStatus.Saved;

			return allow;
		}

		private async void SetItemListCost()
		{
			Wait();

			foreach (var saleOrderItemViewModel in OrderItems.Where(x => x.SelectedItem != null
			                                                             && x.SelectedItem.Id.HasValue && x.Selected))
			{
				// Get items cost
				var cost = (await _itemService.LoadListCost(new OMS.Models.Shared.Item.VendorItemsDto { VendorId = SelectedVendor?.Id, ItemIds = new List<long> { saleOrderItemViewModel.SelectedItem.Id.Value } })).FirstOrDefault()?.ItemCost;
				if (cost != null) saleOrderItemViewModel.ItemCost = cost;
			}

			Wait(false);
		}

		private bool CanSetItemListCost()
		{
			var result = OrderItems?.Any(x => x.SelectedItem != null
			                                  && x.SelectedItem.Id.HasValue && x.Selected) == true;

			return result;
		}
    }
}
