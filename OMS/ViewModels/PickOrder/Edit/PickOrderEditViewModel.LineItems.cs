using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows;
using DevExpress.Mvvm;
using DevExpress.Xpf.Docking;
using MireDex.Client.ViewModels;
using NLog;
using OMS.Core.Base;
using OMS.Domain;
using OMS.Domain.Models.OrderDescription;
using OMS.Domain.Models.PickOrder;
using OMS.Domain.Models.RelatedItem;
using OMS.Domain.Models.User;
using OMS.Measurements;
using OMS.Models.Shared;
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.Item;
using OMS.Models.Shared.Item.Barcode;
using OMS.Models.Shared.PickOrder;
using OMS.Models.Shared.PickOrder.DeleteItem;
using OMS.Models.Shared.PickOrder.Enums;
using OMS.Models.Shared.PurchaseOrder;
using OMS.Models.Shared.Settings;
using OMS.Models.Shared.Settings.FormBuilder.SimpleTypes;
using OMS.Models.Shared.ShipOrder;
using OMS.Models.Shared.User;
using OMS.Resources;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.ActionsManager;
using OMS.Shared.Common.Enums.PickOrder;
using OMS.Shared.Common.Extensions;
using OMS.Utils;
using OMS.ViewModels.Base;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Settings.FormBuilder;
using OMS.ViewModels.Core.Settings.FormBuilder.Types;
using OMS.ViewModels.PickOrder.Edit;
using OMS.ViewModels.PickOrder.Edit.DetailedPanels;
using OMS.ViewModels.PickOrder.Edit.DetailedPanels.Models;
using OMS.ViewModels.PickOrder.List;
using OMS.ViewModels.SaleOrder.List.UnreserveSaleOrderItems;
using OMS.ViewModels.SaleOrder.List.UnreserveSaleOrderItems.Models;
using OMS.ViewModels.TransferOrder.List;

namespace OMS.ViewModels.PickOrder.Edit
{
    using Dictionary = OMS.Resources.Dictionary;
	public partial class PickOrderEditViewModel : EditWithCustomDataViewModel<PickOrderModel>
	{
		private void DeleteItem()
		{
			if (_messageDialog.Show(Dictionary.m_UnpickItemConfirmMessage, Dictionary.t_UnpickItem, MessageType.Question, MessageBoxButton.YesNo) != MessageBoxResult.Yes)
			{
				return;
			}
			Items.Remove(SelectedItem);
			UpdateRouteInfo();
		}

		private static readonly Logger Log = LogManager.GetCurrentClassLogger();

		private async Task DeleteLineItemFromSaleOrderAsync()
		{
			if (_messageDialog.Show(Dictionary.m_doYouWishToDelete, Dictionary.t_DeleteLineItemInSO, MessageType.Question, MessageBoxButton.YesNo) != MessageBoxResult.Yes)
			{
				return;
			}
			// The pick line is the selected row. Without one, only a log entry is written, and the
			// sale line is not changed.
			var context = SelectedItem;
			if (context == null)
			{
				Log.Error("Unable to parse Pick Order Data.");
			}
			else
			{
				if (context.Model is not PickOrderItemModel pickOrderItemModel || !pickOrderItemModel.Id.HasValue)
				{
					Log.Error("Context model is null");
				}
				else
				{
					// The server removes the line from its sale order and unlinks it from this pick
					// line in one call.
					await _pickOrderItemService.DeleteItemsFromSaleOrder(new List<DeletePickOrderItemsModel>
					{
						new DeletePickOrderItemsModel
						{
							PickOrderItemIds = new List<long> { pickOrderItemModel.Id.Value },
							Reason = Dictionary.t_DeleteLineItemInSO
						}
					});
					// The refresh reloads all lines, the changed one included.
					await RefreshInternal();
					_sendNotificationManager.Success(Dictionary.i_Success);
				}
			}
		}

		public void AddNewItem()
		{
			// Adding a line is allowed only for a single ship order and single sale order, with no
			// transfer orders, so the new line has one unambiguous source.
			if (ShipOrders?.Count > 1 || (SaleOrders?.Count > 1 || TransferOrders?.Count > 0))
			{
				_messageDialog.Show("Item cannot be added to a Pick order that is linked to many Sales or Transfer orders.", MessageType.Warning);
				return;
			}
			// An order with no lines is not treated as shipped, so this warning needs at least
			// one line.
			if (Items.Count > 0 && Items.All(x => x.IsShipped))
			{
				_messageDialog.Show("Item cannot be added to a Pick order because linked Ship Order was Shipped.", MessageType.Warning);
				return;
			}
			var item = DependencyLocatorBase.Initialize<PickOrderItemViewModel>();
			item.ParentViewModel = this;
			item.IsEmptyItem = false;
			item.NewItemName = string.Empty;
			// A line added by hand starts as not reserved and editable. The lot-flip check below
			// relies on this flag to allow flipping without lots.
			item.Model.IsNotReservedItem = true;
			item.Model.CanChange = true;
			item.Model.CustomerNames = Customers;
			item.Model.ShipOrders = ShipOrders;
			item.Model.SourceOrders = SaleOrders;
			Items.Add(item);
			SelectedItem = item;
		}

		private bool CanLoadNewShoItems()
			=> Model?.Id.HasValue == true && Model.Status == PickOrderStatus.Draft && IsAllowUpdate;

		/// <summary>
		/// Asks the server to copy lines that are new on the linked ship orders. The wait indicator
		/// is cleared on every path through finally.
		/// </summary>
		private async Task LoadNewShoItems()
		{
			Wait(true);
			try
			{
				var result = await _service.AddNewShipOrderItems(Model.Id.Value);
				if (!result.HasNewItems)
				{
					_messageDialog.Show(result.Message ?? "No new items found on linked Ship Orders.", MessageType.Info);
					return;
				}
				await RefreshInternal();
				_messageDialog.Show(result.Message, MessageType.Info);
				RaiseCanExecuteChanged();
			}
			finally
			{
				Wait(false);
			}
		}

		private void AddNewUser(string name)
		{
			Wait(true);
			ViewParams["Id"] = null;
			ViewParams["AddNewSearch"] = name;
			var value = _navigationExplorer.ShowUserEditDialog().GetOutputResult<UserModel>();
			if (value == null)
			{
				Wait(false);
				return;
			}
			var user = new UserListItemDto
			{
				Id = value.Id,
				Name = value.Name,
				Email = value.Email
			};
			// The new user goes to the top of the list and is added to the pickers. A cancelled
			// dialog that gives no user adds nothing.
			Users.Insert(0, user);
			PickUsers.Add(user);
			Wait(false);
		}

		private async void AddedNewUser(UserModel value)
		{
			var users = await _userService.LoadByCompanyRoles(
				new[]
				{
					UserCompanyRole.Employee
				});
			Users = new ObservableRangeCollection<UserListItemDto>(users);
		}

		private async void ViewItems()
		{
			if (!await CheckChangedItemLocations())
			{
				return;
			}
			// Unsaved orders and new lines are checked and saved first, because picking works with
			// stored line ids.
			if (!Model.Id.HasValue || Items.Any(x => x.IsNewItem))
			{
				if (!CheckNewItems())
				{
					return;
				}
				await SaveAndReload();
			}
			ViewItemsInternal(ActionsManagerNextAction.None, false, null);
		}

		private async void FlipLot()
		{
			// One checked line wins. Otherwise the grid's current row is used. Two or more checked
			// lines fall back to the current row.
			var selectedItems = Items.Where(x => x.Selected && !x.IsEmptyItem).ToList();
			PickOrderItemModel? flipLotItem = null;
			if (selectedItems.Count == 1)
			{
				flipLotItem = selectedItems.First().Model;
			}

			if (flipLotItem == null && SelectedItem != null && !SelectedItem.IsEmptyItem)
			{
				flipLotItem = SelectedItem.Model;
			}

			if (flipLotItem == null)
			{
				return;
			}
			// A line without lots can be flipped only if it is not reserved. Reserved lines must
			// already have a lot.
			if (flipLotItem.Lots == null || flipLotItem.Lots.Count == 0)
			{
				if (!flipLotItem.IsNotReservedItem)
				{
					_messageDialog.Show(string.Format(Dictionary.v_itemNotAllocatedToLotCannotFlip, PickOrderFormBuilderSettings.LotNumber.DisplayName), MessageType.Warning);
					return;
				}
			}

			if (!await CheckChangedItemLocations())
			{
				return;
			}
			if (!Model.Id.HasValue || Items.Any(x => x.IsNewItem))
			{
				if (!CheckNewItems())
				{
					return;
				}
				await SaveAndReload();
			}

			// The row number comes from SelectedItem, which may differ from the checked line
			// chosen above. A missing row number becomes 0.
			var model = new PickOrderFlipLotsPanelModel { PickOrderItem = flipLotItem, RowNumber = SelectedItem?.RowOrderNumber ?? 0 };
			PickOrderFlipLotsPanelViewModel.Show(model);
		}

		/// <summary>
		/// Runs the gate checks before picking and stops at the first one that fails. Then it
		/// either picks directly (single-line transaction) or, once the changed line locations are
		/// saved, saves through SavePickOrderAndProcessItems. Settings are reloaded from the server on
		/// every call, so a change made elsewhere takes effect without reopening the screen.
		/// </summary>
		private async void ViewItemsInternal(ActionsManagerNextAction actionsManagerNextAction, bool ignoreSelectedItems, IList<long>? forceFillAllocateZeroQtyItemIds, bool refreshOrder = true)
		{
			if (!CheckPickUsers())
			{
				return;
			}

			var settings = await _companySettingsProvider.RefreshAsync();

			// An order that was never stored is saved and processed as it stands, then reloaded.
			if (!Model.Id.HasValue)
			{
				await SaveBase(null, Status, Model.SubStatus, reloadAfterSave: true);
				return;
			}

			if (!await CheckOrderDayForPicker())
			{
				return;
			}

			// A null result means the user pressed Cancel on the continue-picking question, so the
			// whole action stops. An empty list means there is nothing to unreserve, or the user
			// chose Yes to skip.
			var partiallyPickedItems = await GetPartiallyPickedForUnReserveItems(settings);
			if (partiallyPickedItems == null)
			{
				return;
			}

			// Blocks picking of a single selected line when other linked lines are partially
			// picked and no line has quantity left to pick. The company setting can turn this
			// check off.
			if (SelectedItem != null && partiallyPickedItems.Any() && !SelectedItem.IsEmptyItem && !Items.Any(x => x.QtyToPick > 0) && !settings.PickOrderHidePanelOnDecreaseIfOnlyOneOrderItemLInkedToPickOrderItem)
			{
				var node = new PickOrderItemHasPartiallyPickedDecreasedItemsModel(SelectedItem.RowOrderNumber, SelectedItem.ItemName);
				_messageDialog.Show(node.GetMessageWithDecreasedQuantity());
				return;
			}

			// A single selected row wins over checkbox selection unless the caller asks to ignore
			// it. This means the grid's current row alone can decide what gets picked.
			var selectedItems = SelectedItem != null && !SelectedItem.IsEmptyItem && !ignoreSelectedItems
				? new List<PickOrderItemViewModel> { SelectedItem }
				: Items.Where(x => x.Selected).ToList();
			// A line counts as having quantity left only if it has remaining quantity and also
			// picked plus scanned is below allocated. For example, allocated 10, picked 6 and
			// scanned 4 gives no remaining quantity, even if RemainingQtyToPick is still positive.
			var remainingQtyItems = Items.Where(x => x.RemainingQtyToPick > 0 && x.Model.PickedQty + x.ScannedQty < x.Model.AllocatedQty).ToList();
			var isPickPartial = remainingQtyItems.Any();
			if (selectedItems.Count == 1 && selectedItems.First().IsEmptyItem)
			{
				_messageDialog.Show(Dictionary.m_pickOrderEmptyRow, MessageType.Error);
				return;
			}
			if (selectedItems.Any(x => x.ScannedQty > 0.0M))
			{
				_messageDialog.Show("Some of the items has started being picked. Please select other items and try again.", MessageType.Error);
				return;
			}
			if (settings.PickOrderHidePanelWholeOrderIncreaseExceptIfPickedZeroQty && selectedItems.Count != Items.Count)
			{
				_messageDialog.Show(Dictionary.m_pickWholeOrder, MessageType.Warning);
				return;
			}
			// Empty placeholder rows are left out of the count. For example, 5 rows with 1 empty
			// need at least 4 selected.
			if (settings.PickOrderHidePanelPartialOrderIncreaseExceptIfPickedZeroQty && selectedItems.Count < Items.Count - Items.Count(x => x.IsEmptyItem))
			{
				_messageDialog.Show("To use this button, you have to select all rows in the order. Please select all rows and re-try.", MessageType.Warning);
				return;
			}
			// The trailing clause lets the case through where the only empty row is also the only
			// selected row, so that case is not reported as decreased items.
			if ((settings.PickOrderHidePanelOnIncreaseIfNoDecrease || settings.PickOrderHidePanelOnDecrease) && selectedItems.Count != Items.Count && remainingQtyItems.Count == 0 && (Items.Count(x => x.IsEmptyItem) != 1 || selectedItems.Count != 1 || !selectedItems.First().IsEmptyItem))
			{
				_messageDialog.Show("Selected order items contains decreased item(s)", "Info");
				return;
			}

			if (settings.PickOrderValidateDecreaseItemByRowNumberSale && actionsManagerNextAction != ActionsManagerNextAction.Pick)
			{
				if (ValidateDecreaseItemsBySaleItemOrderNumber(selectedItems, Items))
				{
					_messageDialog.Show("Selected order items contains decreased item(s)", "Info");
					return;
				}
			}
			if (settings.PickOrderValidateDecreaseItemByRowNumberTransfer && actionsManagerNextAction != ActionsManagerNextAction.Pick)
			{
				if (ValidateDecreaseItemsByTransferItemOrderNumber(selectedItems, Items))
				{
					_messageDialog.Show("Selected order items contains decreased item(s)", "Info");
					return;
				}
			}

			if (!string.IsNullOrWhiteSpace(settings.PickOrderValidateAllocatedQtyRegex))
			{
				// Both the full item list and the selection are checked, so a selected line is
				// tested twice; that does not change the result. Quantities are formatted with the
				// invariant culture so the company pattern sees a '.' decimal separator whatever
				// the user's locale is.
				if (Items.Select(x => x.AllocatedQty).Concat(selectedItems.Select(x => x.AllocatedQty)).Any(x =>
						Regex.IsMatch(x.ToString(CultureInfo.InvariantCulture), settings.PickOrderValidateAllocatedQtyRegex)))
				{
					_messageDialog.Show(string.Format(Dictionary.m_pickOrderItemAllocatedQtyShouldNotMatch, settings.PickOrderValidateAllocatedQtyRegex), MessageType.Error);
					return;
				}
			}

			var showErrorIfCannotPickWholeOrder = false;
			if (!settings.PickOrderHidePanelWholeOrderIncreaseExceptIfPickedZeroQty && !settings.PickOrderHidePanelPartialOrderIncreaseExceptIfPickedZeroQty)
			{
				if (selectedItems.Count != Items.Count && (Items.Count(x => x.IsEmptyItem) != 1 || selectedItems.Count != 1 || !selectedItems.First().IsEmptyItem))
				{
					// A single line that has not been picked yet may go through alone when
					// single-item transactions are enabled. Any other partial selection is flagged
					// here and rejected further down, but only if quantity is still left to pick.
					if (selectedItems.Count == 1 && SelectedItem != null && SelectedItem.Model.PickedQty.GetValueOrDefault(0.0M) == 0.0M && settings.PickOrderHidePanelOnSingleItemTransaction)
					{
						//single item transaction
					}
					else
					{
						showErrorIfCannotPickWholeOrder = true;
					}
				}
			}
			// Clears isPickPartial when nothing is left and no line has unpicked locations. The
			// variable is not read again in this method.
			if (settings.PickOrderHidePanelOnIncreaseIfNoDecrease && remainingQtyItems.Count == 0 && !Items.Any(x => x.Model.NotPickedLocations != null && x.Model.NotPickedLocations.Count > 0) && actionsManagerNextAction != ActionsManagerNextAction.Pick)
			{
				isPickPartial = false;
			}
			if (showErrorIfCannotPickWholeOrder && remainingQtyItems.Count > 0 && actionsManagerNextAction != ActionsManagerNextAction.Pick)
			{
				_messageDialog.Show("To use this button, you have to select all rows in the order. Please select all rows and re-try.");
				return;
			}

			// Single-item transaction: skips the location panel and picks straight away. When
			// direct picking is turned off for orders with new lines, this returns without doing
			// anything while any new line exists.
			if (SelectedItem != null && SelectedItem.Model.PickedQty.GetValueOrDefault(0.0M) == 0.0M && settings.PickOrderHidePanelOnSingleItemTransaction)
			{
				if (!settings.PickOrderDisableDirectPickingForPickOrderWithNewItems || Items.All(x => !x.IsNewItem))
				{
					await SavePickOrderAndProcessItems(ActionsManagerNextAction.Pick, forceFillAllocateZeroQtyItemIds, refreshOrder);
				}
				return;
			}
			// The locations to pick from are the ones chosen on the lines: changed ones are saved
			// first, and answering No stops the action without saving.
			if (!await CheckChangedItemLocations())
			{
				return;
			}

			var processed = await SavePickOrderAndProcessItems(actionsManagerNextAction, forceFillAllocateZeroQtyItemIds, refreshOrder);

			// When a pick is requested but the server reported lines it could not process, each
			// line's allocated quantity is set back to its picked quantity. Missing picked
			// quantities count as 0. The wait indicator is then cleared by hand because the normal
			// flow ends here.
			if (!processed && actionsManagerNextAction == ActionsManagerNextAction.Pick && SaveAndProcessResult?.HasError == true)
			{
				if (Model.Items != null)
				{
					foreach (var item in Model.Items)
					{
						item.AllocatedQty = item.PickedQty ?? 0;
					}
				}
				_messageDialog.Show(Dictionary.m_allDecreasedItemsMustBeHandled);
				RaiseCanExecuteChanged();
				Wait(false);
			}
		}

		/// <summary>
		/// Asks whether to go on picking without a picker when the company wants a warning for that.
		/// Gives false when the user cancels.
		/// </summary>
		private bool CheckPickUsers()
		{
			if (_settings.ShowWarningIfPickerNotAssigned && (PickUsers == null || PickUsers.Count == 0))
			{
				return _messageDialog.Show(Dictionary.m_AreYouSureToPickWithoutPicker, MessageType.Info, MessageBoxButton.OKCancel) != MessageBoxResult.Cancel;
			}
			return true;
		}

		/// <summary>
		/// A pick order shipping on another day than today asks the picker whether to go on; one
		/// shipping today, or with no ship date, goes through. Gives false when the user says No.
		/// </summary>
		private Task<bool> CheckOrderDayForPicker()
		{
			if (!ShipDate.HasValue || ShipDate.Value.Date == DateTime.Today)
			{
				return Task.FromResult(true);
			}
			var answer = _messageDialog.Show(string.Format(Dictionary.m_pickOrderShipDateIsNotToday, ShipDate.Value.ToShortDateString()), MessageType.Question, MessageBoxButton.YesNo);
			return Task.FromResult(answer == MessageBoxResult.Yes);
		}

		/// <summary>
		/// True when a selected line shares a sale order line with a line outside the selection
		/// that is picked below its allocation, so picking the selection alone would leave a
		/// decreased line of that sale order row behind.
		/// </summary>
		private static bool ValidateDecreaseItemsBySaleItemOrderNumber(IList<PickOrderItemViewModel> selectedItems, IList<PickOrderItemViewModel> items)
		{
			return HasDecreasedLinkedItemOutside(selectedItems, items, x => x.Model.SaleOrderItemIds);
		}

		/// <summary>
		/// The same check as ValidateDecreaseItemsBySaleItemOrderNumber, over transfer order lines.
		/// </summary>
		private static bool ValidateDecreaseItemsByTransferItemOrderNumber(IList<PickOrderItemViewModel> selectedItems, IList<PickOrderItemViewModel> items)
		{
			return HasDecreasedLinkedItemOutside(selectedItems, items, x => x.Model.TransferOrderItemIds);
		}

		private static bool HasDecreasedLinkedItemOutside(IList<PickOrderItemViewModel> selectedItems, IList<PickOrderItemViewModel> items, Func<PickOrderItemViewModel, IList<long>> linkedIds)
		{
			var selectedLinkedIds = selectedItems.Where(x => !x.IsEmptyItem).SelectMany(x => linkedIds(x) ?? new List<long>()).ToHashSet();
			return items.Where(x => !x.IsEmptyItem && !selectedItems.Contains(x))
				.Where(x => x.Model.PickedQty.GetValueOrDefault() < x.Model.AllocatedQty)
				.Any(x => (linkedIds(x) ?? new List<long>()).Any(selectedLinkedIds.Contains));
		}

		/// <summary>
		/// Saves the order and processes it for the next action: Pick saves it as picked, closing
		/// closes it, and the other actions dispatch it with their follow-up (reprocess and ship,
		/// repick and split, pallet assignment), as the unreserve panel's handler does. Lines linked
		/// to the order lines in forceFillAllocateZeroQtyItemIds (the ones just unreserved) are sent
		/// with no allocated quantity. Gives whether the save went through.
		/// </summary>
		private Task<bool> SavePickOrderAndProcessItems(ActionsManagerNextAction nextAction, IList<long>? forceFillAllocateZeroQtyItemIds, bool refreshOrder)
		{
			if (forceFillAllocateZeroQtyItemIds?.Count > 0)
			{
				foreach (var item in Items.Where(x => !x.IsEmptyItem))
				{
					var linkedIds = (item.Model.SaleOrderItemIds ?? new List<long>()).Concat(item.Model.TransferOrderItemIds ?? new List<long>());
					if (linkedIds.Any(forceFillAllocateZeroQtyItemIds.Contains))
					{
						item.Model.AllocatedQty = 0;
					}
				}
			}

			return nextAction switch
			{
				ActionsManagerNextAction.Pick => SaveBase(null, PickOrderStatus.Picked, PickOrderSubStatus.Pending, reloadAfterSave: refreshOrder),
				ActionsManagerNextAction.ClosePickOrder => SaveBase(null, PickOrderStatus.Closed, PickOrderSubStatus.None, reloadAfterSave: refreshOrder),
				ActionsManagerNextAction.ReprocessPickOrder => SaveBase(null, PickOrderStatus.Dispatched, PickOrderSubStatus.None, shipShipOrders: true, reloadAfterSave: refreshOrder),
				ActionsManagerNextAction.RepickPickOrder => SaveBase(null, PickOrderStatus.Dispatched, PickOrderSubStatus.None, splitShipOrder: true, reloadAfterSave: refreshOrder),
				ActionsManagerNextAction.MarkPickOrderItemsNotReserved => SaveBase(null, PickOrderStatus.Dispatched, PickOrderSubStatus.None, assignPallets: true, reloadAfterSave: refreshOrder),
				_ => SaveBase(null, PickOrderStatus.Dispatched, PickOrderSubStatus.None, reloadAfterSave: refreshOrder)
			};
		}

		private bool FilterItems(object obj)
		{
			if (obj is PickOrderItemViewModel item)
			{
				if (SelectedItemStatuses != null && SelectedItemStatuses.Count > 0 && !SelectedItemStatuses.Contains(item.PickStatus))
				{
					return false;
				}
				// Lines are matched against the verified filter by their own flag. An empty filter
				// set lets every line through.
				if (SelectedVerifiedStatuses != null && SelectedVerifiedStatuses.Count > 0 && !(item.Verified ? SelectedVerifiedStatuses.Contains(PickOrderItemVerifiedFilter.Verified) : SelectedVerifiedStatuses.Contains(PickOrderItemVerifiedFilter.NotVerified)))
				{
					return false;
				}
				// With no search text, every line that passed the status filters is shown.
				if (string.IsNullOrEmpty(SearchQuery))
				{
					return true;
				}
				// Search is a case-insensitive substring match on name, descriptions, manufacturer
				// part number and barcodes. The first field that matches accepts the line.
				if (item.ItemName.ToUpperInvariant().Contains(SearchQuery.ToUpperInvariant()))
				{
					return true;
				}
				if (item.Descriptions?.Count > 0 && item.Descriptions.Any(x => !string.IsNullOrEmpty(x.Text) && x.Text.ToUpperInvariant().Contains(SearchQuery.ToUpperInvariant())))
				{
					return true;
				}
				if (!string.IsNullOrEmpty(item.ManufacturerPartNumber) && item.ManufacturerPartNumber.ToUpperInvariant().Contains(SearchQuery.ToUpperInvariant()))
				{
					return true;
				}
				if (item.BarcodeList != null)
				{
					if (item.BarcodeList.Select(x => x.Barcode).ToList().Any(barcodeName => barcodeName.ToUpperInvariant().Contains(SearchQuery.ToUpperInvariant())))
					{
						return true;
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Returns the sale and transfer lines linked to partially picked ship lines, each with the
		/// locations not yet picked. This lets the unreserve panel suggest them. Orders that are
		/// not Draft always get an empty list.
		/// </summary>
		private async Task<IList<UnreserveOrderItemsPanelItemModel>?> GetPartiallyPickedForUnReserveItems(CompanySettingsDto settings)
		{
			var result = new List<UnreserveOrderItemsPanelItemModel>();

			if (Model.Status != PickOrderStatus.Draft)
			{
				return new List<UnreserveOrderItemsPanelItemModel>();
			}

			// Partially picked means allocated is more than picked, with a missing picked quantity
			// counted as 0. Lines that are not reserved are skipped. A missing AllocatedQty makes
			// the comparison false.
			var partiallyPickedItems = Model.Items.Where(x => x.AllocatedQty > x.PickedQty.GetValueOrDefault() && !x.IsNotReservedItem).ToList();
			if (Model.Id == null || partiallyPickedItems.Count > 0)
			{
				// Saves first so the server lookup below uses stored line relations and a real
				// order id.
				await SaveAndReload();
			}
			// Ship line ids are taken from the list built before the save, not from the reloaded
			// model. Draft pick orders are included on purpose, so picks still in progress count
			// as partial.
			var partiallyPickedShoItems = await _shipOrderItemService.LoadShipOrderItemPartialPick(new() { ShipOrderItemIds = partiallyPickedItems.Where(x => x.PickOrderItemRelations != null).SelectMany(x => x.PickOrderItemRelations).Where(x => x.ShipOrderItemId.HasValue).Select(x => x.ShipOrderItemId!.Value).ToList(), IncludeDraftPickOrders = true });

			if (partiallyPickedShoItems.Count > 0)
			{
				// The question is skipped while a save-and-process result is pending, so it is
				// only asked on a fresh start.
				if (!settings.PickOrderHidePanelOnDecreaseIfOnlyOneOrderItemLInkedToPickOrderItem && SaveAndProcessResult == null)
				{
					var messageBoxResult = _messageDialog.Show("Do you want to continue picking ?", MessageType.Question, MessageBoxButton.YesNoCancel);
					if (messageBoxResult == MessageBoxResult.Cancel)
					{
						return null;
					}

					if (messageBoxResult == MessageBoxResult.Yes)
					{
						SkipValidateDecreaseItems = true;
						return new List<UnreserveOrderItemsPanelItemModel>();
					}
				}

				// A ship line linked to both a sale line and a transfer line adds two entries.
				foreach (var itemDto in partiallyPickedShoItems)
				{
					//sale
					if (itemDto.SaleOrderItemId.HasValue)
					{
						var soItem = new UnreserveOrderItemsPanelItemModel()
						{
							SaleOrderItemId = itemDto.SaleOrderItemId.Value,
							SuggestedLocations = itemDto.NotPickedLocationsInfo,
						};
						result.Add(soItem);
					}
					//transfer
					if (itemDto.TransferOrderItemId.HasValue)
					{
						var toItem = new UnreserveOrderItemsPanelItemModel()
						{
							TransferOrderItemId = itemDto.TransferOrderItemId.Value,
							SuggestedLocations = itemDto.NotPickedLocationsInfo,
						};
						result.Add(toItem);
					}
				}
			}
			return result;
		}

		private bool ShowAreaColumn() => ShowArea && PickOrderFormBuilderSettings?.Area?.DisplayOnUi == true;

		/// <summary>
		/// Case and pallet columns need cases turned on both on the screen and for the company, and
		/// the item form field must be set to display as a preset.
		/// </summary>
		private bool ShowUnitPerCaseColumn() => UseCases && PickOrderEnableCases && _formBuilderSettingsManager.FormBuilderSettingsViewModel.Item?.UnitsPerCase?.DisplayOnUiSelectorSelectedOptions?.Any(x => x.Type == DisplaySelectorType.Preset) == true;

		/// <summary>
		/// Shown when the setting is missing. Area and brand columns, by contrast, stay hidden
		/// unless they are turned on explicitly.
		/// </summary>
		private bool ShowTotalQtyToPickColumn() => PickOrderFormBuilderSettings?.ShowTotalQtyToPickOnPdf?.DisplayOnUi ?? true;

		private bool ShowTotalWeightColumn() => PickOrderFormBuilderSettings?.ShowTotalWeightOnPdf?.DisplayOnUi ?? true;

		private bool ShowNumOfCasesColumn() => UseCases && PickOrderEnableCases && _formBuilderSettingsManager.FormBuilderSettingsViewModel.Item?.NumOfCases?.DisplayOnUiSelectorSelectedOptions?.Any(x => x.Type == DisplaySelectorType.Preset) == true;

		private bool ShowCasePerPalletColumn() => UseCases && PickOrderEnableCases && _formBuilderSettingsManager.FormBuilderSettingsViewModel.Item?.CasePerPallet?.DisplayOnUiSelectorSelectedOptions?.Any(x => x.Type == DisplaySelectorType.Preset) == true;

		private bool ShowNumOfPalletsColumn() => UseCases && PickOrderEnableCases && _formBuilderSettingsManager.FormBuilderSettingsViewModel.Item?.NumOfPallets?.DisplayOnUiSelectorSelectedOptions?.Any(x => x.Type == DisplaySelectorType.Preset) == true;

		private bool ShowBrandsColumn() => PickOrderFormBuilderSettings?.Brand?.DisplayOnUi == true;

		private bool ShowDefaultPickLocationColumn() => AlwaysDisplayDefaultPickLocationFromItem;

		private void AttachFiles() => AttachFilesList.Show(null);

		/// <summary>
		/// Returns true when nothing changed or when the user saved the location changes. Answering
		/// No returns false, so the caller stops. The original location is updated only after the
		/// server call succeeds, so if the save fails the line still shows as changed.
		/// </summary>
		private async Task<bool> CheckChangedItemLocations()
		{
			var changedItems = Items.Where(x => x.InventoryLocationIsChanged).ToList();
			if (changedItems.Count == 0)
			{
				return true;
			}

			if (_messageDialog.Show(Dictionary.m_pickOrderItemLocationChanged, MessageType.Question, MessageBoxButton.YesNo) == MessageBoxResult.Yes)
			{
				var itemsToSave = new List<ChangePickOrderItemLocationModel>();
				foreach (var item in changedItems)
				{
					itemsToSave.Add(new ChangePickOrderItemLocationModel
					{
						PickOrderItemId = item.Model.Id!.Value,
						NewInventoryLocationId = item.InventoryLocation?.Id
					});
				}
				await _pickOrderItemService.ChangeItemLocations(itemsToSave);
				foreach (var item in changedItems)
				{
					item.OriginalInventoryLocation = item.InventoryLocation?.DeepClone();
				}
				return true;
			}
			return false;
		}

		private Task<bool> OpenScanSerialNumbersOnlyIfNotScanned(PickOrderItemViewModel pickOrderItem)
		{
			// When the scanned count (missing treated as 0) already equals the picked count,
			// scanning is skipped and true is returned. A missing picked count never matches, so
			// scanning opens.
			if ((pickOrderItem.ScannedQty ?? 0.0M) == pickOrderItem.PickedQty)
			{
				return Task.FromResult(true);
			}
			return ScanSerialNumbers(pickOrderItem);
		}
	}
}
