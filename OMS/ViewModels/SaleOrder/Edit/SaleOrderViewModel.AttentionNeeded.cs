/*
 * Handles attention-needed reasons and document tags for a sale order. It searches for and adds
 * reasons, confirms tag and reason choices, flags and unflags item lines, and writes removals from
 * the attention dialog back onto the order and its rows. Server-side steps go through
 * _tagAttentionController, which gets the business object types, ids and callbacks from here: one
 * restores the previous selection, one applies the change, one marks the update, and Wait is
 * passed along. Each restore callback sets a suppress flag only around a single property
 * assignment. The rest are small helpers for item tags and descriptions, search predicates, order
 * copies, file upload and Esc handling.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using MireDex.Client.Commands;
using OMS.Core.Base;
using OMS.Domain.Base.Interfaces;
using OMS.Domain.Enums.SaleOrder;
using OMS.Domain.Models.DocumentTags;
using OMS.Domain.Models.Filter;
using OMS.Domain.Models.SaleOrders;
using OMS.Domain.Models.Schedule;
using OMS.Domain.Models.Schedule.Common.Interfaces;
using OMS.Models.Shared.Dictionaries.DocumentTag;
using OMS.Models.Shared.Filter;
using OMS.Models.Shared.Notes;
using OMS.Navigation;
using OMS.Remote.Services;
using OMS.Remote.Services.Dictionaries;
using OMS.Shared.Common.Discount.Interfaces.Models;
using OMS.Shared.Common.Discount.Interfaces.Models.Order;
using OMS.Shared.Common.Models;
using OMS.Utils;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Base.Interfaces;
using OMS.ViewModels.Core.Base.Interfaces.Order;
using OMS.ViewModels.Core.Base.Order;
using OMS.ViewModels.Core.Base.Order.OrderItem;
using OMS.ViewModels.Core.Payments;
using OMS.ViewModels.Core.Payments.Interfaces;
using OMS.ViewModels.DocumentTags;
using OMS.ViewModels.SaleOrder.Base;
using OMS.ViewModels.SaleOrder.Managers;
using OMS.ViewModels.SaleOrder.Managers.Core;
using OMS.View.Core.UserControls.Base;
using OMS.Shared.Common.Enums;
using OMS.Domain.Models.OrderDescription;
using OMS.Models.Shared.Dictionaries.AttentionNeededReason;
using OMS.Models.Shared.Dictionaries;
using OMS.Shared.Common.Enums.Item;
using OMS.Domain.Models;
using OMS.Shared.Common.Enums.SaleOrder;

namespace OMS.ViewModels.SaleOrder.Edit
{
	public partial class SaleOrderViewModel : BaseOrderWithCustomDataViewModel<SaleOrderModel, SaleOrderItemModel, SaleOrderItemViewModel>,
		ICustomerPaymentBasedViewModel,
		IPaymentBasedViewModel,
		IDiscountableOrderModel,
		IDiscountableOrder,
		IDiscountable,
		ICanAttachFileViewModel,
		ISaleOrderViewModel,
		IBaseViewModel,
		ICustomerHoldOrder,
		IContainsMarkerDetailedPanel,
		ISyncEntityViewModel,
		IIdModel,
		ICalculateOrderTotal,
		IInvoiceDetailedPanelParent,
		IAddFreightParentViewModel,
		IHandleEscOrder,
		IAskAndQuickSaveViewModel<SaleOrderModel>
	{
		/// <summary>
		/// Loads one page of sale-order reasons matching the typed text. The result tells the
		/// caller whether that page had any rows, so an empty page can end incremental loading.
		/// </summary>
		private async Task<bool> SearchAttentionNeededReasonsByName(SearchFilterModel filter)
		{
			var result = await _attentionNeededReasonService.Search(new AttentionNeededReasonFilter
			{
				Name = filter.Search,
				BusinessObjectType = BusinessObjectType.SaleOrder,
				Skip = filter.Skip,
				Take = filter.Take
			});

			// A first page (Skip 0) replaces the whole suggestion list. Later pages append to it:
			// for example, Skip 20 with Take 20 adds rows 21 to 40 under the first twenty.
			if (filter.Skip == 0)
			{
				AttentionNeededReasonSuggestions = new ObservableRangeCollection<AttentionNeededReasonListItemDto>(result);
			}
			else
			{
				AttentionNeededReasonSuggestions.AddRange(result);
			}

			return result.Any();
		}

		private void AddNewAttentionNeededReason(string name)
		{
			// These entries are set before the edit dialog opens. They pass no id, the text the
			// user typed, and the sale order type.
			ViewParams["Id"] = null;
			ViewParams["AddNewSearch"] = name;
			ViewParams["InputParameter"] = BusinessObjectType.SaleOrder;
			var newReason = _navigationExplorer.ShowAttentionNeededReasonEditDialog().GetOutputResult<AttentionNeededReasonDto>();

			// A cancelled dialog or a reason with no stored id leaves the suggestions and the
			// selection unchanged.
			if (newReason?.Id == null)
			{
				return;
			}

			var addedReason = new AttentionNeededReasonListItemDto
			{
				Id = newReason.Id,
				Name = newReason.Name,
				Description = newReason.Description,
				BusinessObjectType = newReason.BusinessObjectType
			};

			// The list may still be null if no search has run yet. The new reason goes first and
			// becomes the selected reason.
			AttentionNeededReasonSuggestions ??= new ObservableRangeCollection<AttentionNeededReasonListItemDto>();
			AttentionNeededReasonSuggestions.Insert(0, addedReason);

			SelectedAttentionNeededReason = addedReason;
		}

		private async Task ConfirmTagSelectionViaDialog(DocumentTagDto? picked, DocumentTagDto? previous)
		{
			// An unsaved order has nothing to persist the tag against, so the selection stays as
			// the user left it.
			if (Model?.Id == null)
			{
				return;
			}

			// The controller gets the order's id and number, the picked tag, and callbacks to
			// restore, apply and mark the change, plus Wait.
			await _tagAttentionController.ConfirmTagSelectionViaDialog(
				BusinessObjectType.SaleOrder,
				Model.Id.Value,
				Model.Number,
				picked,
				() =>
				{
					// Cancel puts the previous tag back without opening the dialog again.
					_suppressTagAssign = true;
					// The finally block clears the flag even if the setter throws, so later tag
					// selections are not suppressed.
					try { SelectedTag = previous; } finally { _suppressTagAssign = false; }
					return Task.CompletedTask;
				},
				ApplyTagChange,
				MarkFollowUp,
				Wait);
		}

		private async Task ConfirmAttentionNeededSelectionViaDialog(
			AttentionNeededReasonListItemDto? picked,
			AttentionNeededReasonListItemDto? previous)
		{
			// An unsaved order has no id to attach the reason to, so nothing is sent and the
			// selection stays as it is.
			if (Model?.Id == null)
			{
				return;
			}

			await _tagAttentionController.ConfirmAttentionNeededSelectionViaDialog(
				BusinessObjectType.SaleOrder,
				Model.Id.Value,
				picked,
				() =>
				{
					_suppressAttentionNeededReasonAssign = true;
					try { SelectedAttentionNeededReason = previous; } finally { _suppressAttentionNeededReasonAssign = false; }
					return Task.CompletedTask;
				},
				ApplyAttentionNeededReasonChange,
				MarkAttentionNeededEntry,
				Wait);
		}

		private async Task<bool> MarkItemAttentionNeeded(SaleOrderItemViewModel row)
		{
			// A line without a stored id has nothing to tag on the server.
			if (row?.Model?.Id == null)
			{
				return false;
			}

			// The item type, the parent order type and the row's current reason are all passed so
			// the controller can show the existing choice.
			var selected = await _tagAttentionController.MarkItemAttentionNeeded(BusinessObjectType.SaleOrderItem, BusinessObjectType.SaleOrder, row.Model.Id.Value, row.AttentionNeededReason);

			// A null result is a cancelled choice: nothing is refreshed or broadcast.
			if (selected == null)
			{
				// This returns true because the row had a valid id. Only a row without one yields
				// false.
				return true;
			}

			// The entry is marked before the order reloads from the server.
			MarkAttentionNeededEntry();
			await RefreshAsync();

			return true;
		}

		private async Task<bool> RemoveItemAttentionNeeded(SaleOrderItemViewModel row)
		{
			// The && short-circuits, so a row without an id returns false and the controller is
			// never called. Otherwise the controller's result is returned.
			return row?.Model?.Id != null
				&& await _tagAttentionController.RemoveItemAttentionNeeded(BusinessObjectType.SaleOrderItem, row.Model.Id.Value, Wait);
		}
		private async Task OpenAttentionNeededDialog()
		{
			var entries = BuildAttentionEntries();
			var removedEntries = await _tagAttentionController.OpenAttentionNeededDialog(entries, BusinessObjectType.SaleOrder);

			// A null or empty list means nothing was removed, so the order and its rows are left
			// untouched.
			if (removedEntries is not { Count: > 0 })
			{
				return;
			}

			ApplyRemovedAttentionEntries(removedEntries);
		}
		/// <summary>
		/// The command can run when editing with linked pick orders is allowed, or when the order
		/// is not limited to serviced items.
		/// </summary>
		public SimpleAsyncDelegateCommand UploadFileCommand => GetAsyncCommand(() => UploadFileCommand, async () =>  await UploadFile(),
			() => IsEditingEnabledWithLinkedPickOrders || !CanAddOnlyServicedItems);

		private async Task UploadFile()
		{
			// Files are uploaded and listed by the order's attached files panel.
			AttachFilesList.Show();

			// The awaited completed task only keeps the method awaitable for the async command.
			await Task.CompletedTask;
		}
        /// <summary>
        /// The explicit interface members forward to the base class, so both views share one stored
        /// value.
        /// </summary>
        bool IPaymentBasedViewModel.CanAddPayment { get => base.CanAddPayment; set => base.CanAddPayment = value; }

		long? OMS.Shared.Common.Models.IIdModel.Id { get => base.Id; set => base.Id = value; }
		
		/// <summary>
		/// A null or empty tag is ignored. Tags is created on first use, and repeated calls append
		/// duplicates.
		/// </summary>
		private void TrySetTag(SaleOrderItemViewModel vm, string tag)
		{
			if (!string.IsNullOrEmpty(tag))
			{
				vm.Tags ??= new ObservableCollection<TagModel>();

				vm.Tags.Add(new TagModel
				{
					Text = tag
				});
			}
		}

		private void TrySetDescription(SaleOrderItemViewModel vm, string description)
		{
			if (!string.IsNullOrEmpty(description))
			{
				// Text goes into the existing default description if there is one. Otherwise a new
				// default Standard description is created and added.
				var orderDescription = vm.Descriptions?.FirstOrDefault(x => x.ShowAsDefault);

				if (orderDescription == null)
				{
					orderDescription = new()
					{
						ShowAsDefault = true,
						Type = BusinessObjectType.SaleOrderItem,
						DescriptionType = DefaultItemDescriptionType.Standard
					};

					vm.Descriptions ??= [];
					vm.Descriptions.Add(orderDescription);
				}

				orderDescription.Text = description;
			}
		}

		/// <summary>
		/// This is true for a saved transformation-service row that is no longer in OrderItems.
		/// </summary>
		private bool IsRemovedTransformedRow(SaleOrderItemViewModel x) => x.Model.Id.HasValue && x.SelectedItemShortModel != null
			&& x.SelectedItemShortModel.Type == ItemType.TransformationService && !OrderItems.Contains(x);
		/// <summary>
		/// These three map onto CopySo's flags: (false, false), (true, false) and (false, true).
		/// </summary>
		private Task UnlinkOrder() => CopySo(false, false);
		private Task RetainOrder() => CopySo(true, false);
		private Task UnlinkOrderReturn() => CopySo(false, true);
		/// <summary>
		/// The match is a case-insensitive substring test. Empty or null text never matches.
		/// </summary>
		private bool CanSearchDescription(OrderDescriptionModel x) => !string.IsNullOrEmpty(x.Text) && x.Text.Contains(SearchQuery, StringComparison.OrdinalIgnoreCase);
		private bool CanSearchTag(TagModel x) => !string.IsNullOrEmpty(x.Text) && x.Text.Contains(SearchQuery, StringComparison.OrdinalIgnoreCase);
		private bool CanSearchExpenseDescription(OrderDescriptionModel x) => !string.IsNullOrEmpty(x.Text) && x.Text.Contains(SearchExpenseQuery, StringComparison.OrdinalIgnoreCase);
		/// <summary>
		/// Only the order's current status is disabled.
		/// </summary>
		private bool IsStatusDisabled(SaleOrderStatus x) => x == SalesOrderStatus;
		/// <summary>
		/// The control argument is not used. The window closes only when the save succeeds, yet
		/// true is returned either way.
		/// </summary>
		private async Task<bool> HandleEscOrder(OMS.View.Core.UserControls.Base.BaseChildControl irrelevant)
		{
			var isSaveSuccess = await _saleOrderSaveManager.Save(null, SaveSaleOrderNextAction.None, true);
			if (isSaveSuccess)
			{
				base.OnWindowClosing();
			}

			return true;
		}

		private List<AttentionNeededEntryModel> BuildAttentionEntries()
		{
			var itemLines = new List<AttentionNeededLineInput>();
			int itemCounter = 0;
			foreach (SaleOrderItemViewModel item in OrderItems.Where(x => !x.IsEmptyItem))
			{
				// LineNumber is the row's position among all non-empty item rows, not among
				// flagged ones.
				itemCounter++;
				// Take non-empty rows B, C and D where only C and D are flagged and saved: B is
				// skipped, C gets LineNumber 2 and D gets 3.
				if (!item.HasAttentionNeeded || item.Model?.Id == null) { continue; }
				itemLines.Add(new AttentionNeededLineInput
				{
					BillItemId = item.Model.Id.Value,
					ReasonName = item.AttentionNeededReason?.Name,
					ReasonDescription = item.AttentionNeededReason?.Description,
					LineNumber = itemCounter,
					ItemName = item.SelectedItemShortModel?.Name
				});
			}

			// Header-level reason data and the flagged lines are combined into entries, each
			// tagged with its order or item type.
			return AttentionNeededEntryBuilder.Build(
				HasAttentionNeededReason,
				Model.Id,
				Model.AttentionNeededReasonName,
				Model.AttentionNeededReasonDescription,
				Model.AttentionNeededCreatedDate,
				Model.AttentionNeededUserName,
				itemLines,
				BusinessObjectType.SaleOrder,
				BusinessObjectType.SaleOrderItem);
		}

		private void ApplyRemovedAttentionEntries(IList<AttentionNeededEntryModel> removed)
		{
			foreach (var entry in removed)
			{
				// A whole-document entry clears the header reason rather than a single line.
				if (entry.IsWholeBill)
				{
					// The header reason is cleared through the same apply path a user change
					// takes. The selection is then reset under the suppress flag so no dialog
					// opens.
					ApplyAttentionNeededReasonChange(null, null, null);
					_suppressAttentionNeededReasonAssign = true;
					try { SelectedAttentionNeededReason = null; } finally { _suppressAttentionNeededReasonAssign = false; }
					continue;
				}

				// Entries are matched to rows by model id. An entry with no matching row is
				// skipped.
				var line = OrderItems?.FirstOrDefault(x => x.Model?.Id == entry.EntityId);
				if (line?.Model != null)
				{
					line.Model.AttentionNeededReason = null;
					// Raising change notifications lets the row's bindings show that the reason is
					// gone.
					line.RaisePropertiesChanged();
				}
			}

			// The count and the broadcast follow the loop, once for the whole batch.
			RaisePropertyChanged(() => AttentionEntriesCount);
			MarkAttentionNeededEntry();
		}
	}
}
