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
		/// Pages attention-needed reasons for sale orders into the suggestion list. Returns whether
		/// this page had any rows, so the caller can stop paging once an empty page comes back.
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

			// The first page replaces the list and later pages append to it. A new search that
			// starts again at Skip 0 therefore never mixes with results from an earlier search.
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
			// The edit dialog reads these view parameters to prefill the typed name and to limit
			// the new reason to sale orders.
			ViewParams["AddNewSearch"] = name;
			ViewParams["InputParameter"] = BusinessObjectType.SaleOrder;
			var newReason = _navigationExplorer.ShowAttentionNeededReasonEditDialog().GetOutputResult<AttentionNeededReasonDto>();

			// A canceled dialog, or a reason without an Id, leaves the suggestions and the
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

			// The suggestions can still be null if no search has run yet.
			AttentionNeededReasonSuggestions ??= new ObservableRangeCollection<AttentionNeededReasonListItemDto>();
			// Inserting at index 0 puts the new reason first, ahead of the search results.
			AttentionNeededReasonSuggestions.Insert(0, addedReason);

			SelectedAttentionNeededReason = addedReason;
		}

		private async Task ConfirmTagSelectionViaDialog(DocumentTagDto? picked, DocumentTagDto? previous)
		{
			var decision = await _tagAttentionController.RequestTagSelection(picked, previous);

			switch (decision)
			{
				// Confirming the new tag clears the pending-attention state.
				case DocumentTagAttentionController.TagChangeDecision.Confirmed:
					TagAttention.Status = AttentionNeededStatus.None;
					break;
				// On removal the previous tag is restored. It counts as confirmed only if there
				// was one, so null goes back to None.
				case DocumentTagAttentionController.TagChangeDecision.Removed:
					Tag = previous;
					TagAttention.Status = previous != null ? AttentionNeededStatus.Confirmed : AttentionNeededStatus.None;
					break;
				// Cancel leaves both the tag and its status exactly as they were.
				case DocumentTagAttentionController.TagChangeDecision.Canceled:
					break;
			}
		}

		private async Task ConfirmAttentionNeededSelectionViaDialog(
			AttentionNeededReasonListItemDto? picked,
			AttentionNeededReasonListItemDto? previous)
		{
			var decision = await _tagAttentionController.RequestAttentionNeededSelection(picked, previous);

			switch (decision)
			{
				// Same outcomes as the tag dialog, applied to the order-level attention reason.
				case DocumentTagAttentionController.AttentionNeededDecision.Confirmed:
					AttentionNeededStatus = AttentionNeededStatus.None;
					break;
				case DocumentTagAttentionController.AttentionNeededDecision.Removed:
					SelectedAttentionNeededReason = previous;
					AttentionNeededStatus = previous != null ? AttentionNeededStatus.Confirmed : AttentionNeededStatus.None;
					break;
				case DocumentTagAttentionController.AttentionNeededDecision.Canceled:
					break;
			}
		}

		private async Task<bool> MarkItemAttentionNeeded(SaleOrderItemViewModel row)
		{
			// The row argument is not used. Marking an item asks for confirmation of the whole
			// order's data.
			await ConfirmOrderDataProvided();

			return true;
		}

		private async Task<bool> RemoveItemAttentionNeeded(SaleOrderItemViewModel row)
		{
			// Clears the flag on this single item by Id, typed as a sale-order item.
			await _attentionNeededValidation.Edit(new AttentionNeededModel
			{
				Id = row.Id,
				AttentionNeeded = false,
				Type = BusinessObjectType.SaleOrderItem
			});

			return true;
		}
		private async Task OpenAttentionNeededDialog()
		{
			var entries = BuildAttentionEntries();
			var removedEntries = await _tagAttentionController.OpenAttentionNeededDialog(entries, BusinessObjectType.SaleOrder);

			// Null or empty results mean nothing was removed in the dialog, so there is nothing to
			// apply.
			if (removedEntries is not { Count: > 0 })
			{
				return;
			}

			ApplyRemovedAttentionEntries(removedEntries);
		}
		/// <summary>
		/// Enabled while editing is allowed with linked pick orders, or when the order is not
		/// limited to serviced items.
		/// </summary>
		public SimpleAsyncDelegateCommand UploadFileCommand => GetAsyncCommand(() => UploadFileCommand, async () =>  await UploadFile(),
			() => IsEditingEnabledWithLinkedPickOrders || !CanAddOnlyServicedItems);

		private async Task UploadFile()
		{
			// A null Model passes a null Id, so the crud component must handle an order that has
			// not been saved yet.
			await InvoiceBuyerCrud.UploadFileObservable(((SaleOrderModel)Model)?.Id);
		}
        bool IPaymentBasedViewModel.CanAddPayment { get => base.CanAddPayment; set => base.CanAddPayment = value; }

		long? OMS.Shared.Common.Models.IIdModel.Id { get => base.Id; set => base.Id = value; }
		
		private void TrySetTag(SaleOrderItemViewModel vm, string tag)
		{
			// Null or empty tags are ignored, so no blank tag is ever added. Duplicates are not
			// checked for.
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
			// Null or empty text leaves the descriptions untouched, so an existing default
			// description is never cleared here.
			if (!string.IsNullOrEmpty(description))
			{
				// Only the description marked ShowAsDefault is overwritten. Other descriptions
				// stay as they are.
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
		/// True for a saved transformation-service row that is no longer among the order items,
		/// meaning it was removed from the order.
		/// </summary>
		private bool IsRemovedTransformedRow(SaleOrderItemViewModel x) => x.Model.Id.HasValue && x.SelectedItemShortModel != null
			&& x.SelectedItemShortModel.Type == ItemType.TransformationService && !OrderItems.Contains(x);
		/// <summary>
		/// The two flags for CopySo are (retain, return). Unlink passes neither, Retain passes
		/// retain only, and UnlinkReturn passes return only.
		/// </summary>
		private Task UnlinkOrder() => CopySo(false, false);
		private Task RetainOrder() => CopySo(true, false);
		private Task UnlinkOrderReturn() => CopySo(false, true);
		/// <summary>
		/// The search matches case-insensitively and skips empty text.
		/// </summary>
		private bool CanSearchDescription(OrderDescriptionModel x) => !string.IsNullOrEmpty(x.Text) && x.Text.Contains(SearchQuery, StringComparison.OrdinalIgnoreCase);
		private bool CanSearchTag(TagModel x) => !string.IsNullOrEmpty(x.Text) && x.Text.Contains(SearchQuery, StringComparison.OrdinalIgnoreCase);
		private bool CanSearchExpenseDescription(OrderDescriptionModel x) => !string.IsNullOrEmpty(x.Text) && x.Text.Contains(SearchExpenseQuery, StringComparison.OrdinalIgnoreCase);
		/// <summary>
		/// The order's current status is disabled, so it cannot be picked again.
		/// </summary>
		private bool IsStatusDisabled(SaleOrderStatus x) => x == SalesOrderStatus;
		private async Task<bool> HandleEscOrder(OMS.View.Core.UserControls.Base.BaseChildControl irrelevant)
		{
			// On Escape the order is saved with no follow-up action. The window closes only after
			// a successful save, and a failed save keeps the editor open.
			var isSaveSuccess = await _saleOrderSaveManager.Save(null, SaveSaleOrderNextAction.None, true);
			if (isSaveSuccess)
			{
				base.OnWindowClosing();
			}

			// Always returns true, whether or not the save succeeded.
			return true;
		}
	}
}
