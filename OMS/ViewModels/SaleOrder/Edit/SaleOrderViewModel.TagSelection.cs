/*
 * Exposes the sale order editor's commands and bindable state for picking a document tag and an
 * attention-needed reason, for opening the tracking and commission panels, and for flags derived
 * from the order status. The tag and reason setters work in two modes. When the matching suppress
 * flag is set, they copy the chosen entry straight into the model and raise change notices for the
 * dependent properties. Otherwise they pass the new and previous values to a confirmation routine
 * that runs without being awaited. The status flags treat the three cancellation statuses as one
 * group.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Resources;
using Microsoft.VisualStudio.Threading;
using OMS.Reports.Client;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums;
using OMS.ViewModels.Core.Modules;
using OMS.ViewModels.ShipOrders.ScheduleList.DetailedPanels.PickItems;
using ZXing.Rendering;
using Convert = System.Convert;
using MireDex.Client.Commands;
using OMS.Domain.Base.Interfaces;
using OMS.Domain.Models.Customer.ContactCards;
using OMS.Domain.Models.Filter;
using OMS.Domain.Models.SaleOrders;
using OMS.Domain.Models.Schedule.Common.Interfaces;
using OMS.Domain.Models.User;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.Dictionaries.AttentionNeededReason;
using OMS.Models.Shared.Dictionaries.Carrier;
using OMS.Models.Shared.Dictionaries.DocumentTag;
using OMS.Models.Shared.Dictionaries.Driver;
using OMS.Models.Shared.Dictionaries.SaleRep;
using OMS.Models.Shared.Dictionaries.ShippingType;
using OMS.Models.Shared.PaymentTerm;
using OMS.Models.Shared.PresetSettings;
using OMS.Models.Shared.SaleOrder;
using OMS.Models.Shared.Settings;
using OMS.Models.Shared.Taxes;
using OMS.Models.Shared.Workspace.Project;
using OMS.Quoting.Models.SaleOrder;
using OMS.Shared.Common.Enums.SaleOrder;
using OMS.Shared.Common.Models;
using OMS.Shared.Common.Models.Address;
using OMS.Shared.Common.Primitives.Scalar.SerialNumbers;
using OMS.Utils;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base.Interfaces;
using OMS.ViewModels.Core.Base.Interfaces.Order;
using OMS.ViewModels.Core.Base.Order;
using OMS.ViewModels.Core.ColumnPicker;
using OMS.ViewModels.Core.CustomDictionary;
using OMS.ViewModels.Core.Payments.Interfaces;
using OMS.ViewModels.EcommerceShippingSchedule.DetailedPanels;
using OMS.ViewModels.Item.DetailedPanels;
using OMS.ViewModels.Orders.Currency;
using OMS.ViewModels.SaleOrder.Base;
using OMS.ViewModels.SaleOrder.DetailedPanels.PrintConfiguration;
using OMS.ViewModels.TransactionPanel;
using OMS.Shared.Common.Extensions.SaleOrder;
using OMS.ViewModels.Commission.DetailedPanels.Models;

namespace OMS.ViewModels.SaleOrder.Edit
{
	public partial class SaleOrderViewModel : BaseOrderWithCustomDataViewModel<SaleOrderModel, SaleOrderItemModel, SaleOrderItemViewModel>,
		ICustomerPaymentBasedViewModel, ISaleOrderViewModel, ICustomerHoldOrder, IContainsMarkerDetailedPanel, ISyncEntityViewModel,
		ICalculateOrderTotal, IInvoiceDetailedPanelParent, IAddFreightParentViewModel, IHandleEscOrder, IAskAndQuickSaveViewModel<SaleOrderModel>
	{
		public AsyncDelegateCommand<SearchFilterModel> SearchDriversByNameCommand => GetAsyncCommand((() => SearchDriversByNameCommand),
			SearchDriversByName);

		public DelegateCommand ShowTrackingInfoCommand
			=> GetCommand(() => ShowTrackingInfoCommand, ShowTrackingInfo);

		public DelegateCommand ShowCommissionsCommand
			=> GetCommand(() => ShowCommissionsCommand, ShowCommissions, CanShowCommissions);

		/// <summary>
		/// Saving the order date is gated by CanSaveSalesOrderDate, so the bound control stays
		/// disabled while that check fails.
		/// </summary>
		public SimpleAsyncDelegateCommand SaveSalesOrderDateCommand
			=> GetAsyncCommand(() => SaveSalesOrderDateCommand, SaveSalesOrderDate, CanSaveSalesOrderDate);

		/// <summary>
		/// The nullable id from the command parameter goes to the quick view panel unchanged, so a
		/// null id is forwarded as is.
		/// </summary>
		public DelegateCommand OpenItemQuickViewCommand
			=> GetCommand(() => OpenItemQuickViewCommand, (long? id) => ItemQuickViewDetailedPanel.Show(id));

		public AsyncDelegateCommand<SearchFilterModel> SearchChecklistsCommand
			=> GetAsyncCommand(() => SearchChecklistsCommand, SearchChecklists);

		/// <summary>
		/// The per-item attention commands take the item view model itself as their parameter
		/// rather than an id.
		/// </summary>
		public AsyncDelegateCommand<SaleOrderItemViewModel> MarkItemAttentionNeededCommand
			=> GetAsyncCommand(() => MarkItemAttentionNeededCommand, MarkItemAttentionNeeded);

		public AsyncDelegateCommand<SaleOrderItemViewModel> RemoveItemAttentionNeededCommand
			=> GetAsyncCommand(() => RemoveItemAttentionNeededCommand, RemoveItemAttentionNeeded);

		public AsyncDelegateCommand<SearchFilterModel> SearchTagsByNameCommand => GetAsyncCommand((() => SearchTagsByNameCommand),
			SearchTagsByName);

		public DelegateCommand AddNewTagCommand => GetCommand(() => AddNewTagCommand, AddNewTag);

		public AsyncDelegateCommand<SearchFilterModel> SearchAttentionNeededReasonsByNameCommand => GetAsyncCommand((() => SearchAttentionNeededReasonsByNameCommand),
			SearchAttentionNeededReasonsByName);

		public DelegateCommand AddNewAttentionNeededReasonCommand => GetCommand(() => AddNewAttentionNeededReasonCommand, AddNewAttentionNeededReason);

		public SimpleAsyncDelegateCommand OpenAttentionNeededDialogCommand
			=> GetAsyncCommand(() => OpenAttentionNeededDialogCommand, OpenAttentionNeededDialog);

		/// <summary>
		/// The order-level reason counts as one entry, and each flagged item adds one more; a null
		/// item collection adds zero. For example, a reason on the order plus 2 flagged items gives
		/// 1 + 2 = 3.
		/// </summary>
		public int AttentionEntriesCount => (HasAttentionNeededReason ? 1 : 0) + (OrderItems?.Count(x => x.HasAttentionNeeded) ?? 0);

		public ObservableRangeCollection<DocumentTagDto> TagSuggestions { get => _tagSuggestions; set => SetProperty(() => TagSuggestions, ref _tagSuggestions, value); }

		public DocumentTagDto SelectedTag
		{
			get => _selectedTag;
			set
			{
				// The previous tag is read before SetProperty overwrites the field, so the
				// confirmation routine can receive both the new and the old selection.
				var oldTag = _selectedTag;
				// When SetProperty reports no change, nothing else runs, so picking the same tag
				// again opens no dialog and writes nothing to the model.
				if (!SetProperty(() => SelectedTag, ref _selectedTag, value))
				{
					return;
				}

				// In suppressed mode the choice is applied without asking. A null value clears the
				// tag id, name and color on the model together.
				if (_suppressTagAssign)
				{
					Model.TagId = value?.Id;
					Model.TagName = value?.Name;
					Model.TagColor = value?.Color;
					RaisePropertyChanged(() => TagId);
					RaisePropertyChanged(() => TagName);
					RaisePropertyChanged(() => TagColor);
					RaisePropertyChanged(() => HasTag);
					return;
				}

				// Forget starts the dialog without awaiting it, so the setter returns before the
				// user answers while the field already holds the new value.
				ConfirmTagSelectionViaDialog(value, oldTag).Forget();
			}
		}

		public ObservableRangeCollection<AttentionNeededReasonListItemDto> AttentionNeededReasonSuggestions { get => _attentionNeededReasonSuggestions; set => SetProperty(() => AttentionNeededReasonSuggestions, ref _attentionNeededReasonSuggestions, value); }

		public AttentionNeededReasonListItemDto SelectedAttentionNeededReason
		{
			get => _selectedAttentionNeededReason;
			set
			{
				// The previous reason is kept for the confirmation routine, as with the tag.
				var old = _selectedAttentionNeededReason;
				if (!SetProperty(() => SelectedAttentionNeededReason, ref _selectedAttentionNeededReason, value))
					return;

				// In suppressed mode the reason is written straight to the model, and a null value
				// clears its id, name and description.
				if (_suppressAttentionNeededReasonAssign)
				{
					Model.AttentionNeededReasonId = value?.Id;
					Model.AttentionNeededReasonName = value?.Name;
					Model.AttentionNeededReasonDescription = value?.Description;
					RaisePropertyChanged(() => AttentionNeededReasonId);
					RaisePropertyChanged(() => AttentionNeededReasonName);
					RaisePropertyChanged(() => AttentionNeededReasonDescription);
					RaisePropertyChanged(() => HasAttentionNeededReason);
				}
				else
				{
					// The dialog runs unawaited here, so the setter finishes before the user
					// confirms.
					ConfirmAttentionNeededSelectionViaDialog(value, old).Forget();
				}
			}
		}

		public bool IsSorted { get => _isSorted; set => SetProperty(() => IsSorted, ref _isSorted, value); }

		public bool InfoTabHasErrors { get => _infoTabHasErrors; set => SetProperty(() => InfoTabHasErrors, ref _infoTabHasErrors, value); }

		public bool ItemsTabHasErrors { get => _itemsTabHasErrors; set => SetProperty(() => ItemsTabHasErrors, ref _itemsTabHasErrors, value); }

		public AsyncSerialNumbers SerialNumbers { get; }

		/// <summary>
		/// The parent is held only through a weak reference, so the getter yields null when none
		/// was set or the parent is gone. Each assignment wraps the value in a new reference.
		/// </summary>
		public SaleOrderDocumentViewModel ParentViewModel
		{
			get => _parentViewModel?.Target;
			set => _parentViewModel = new WeakReferenceEx<SaleOrderDocumentViewModel>(value);
		}

		public ColumnSelectorViewModel ExpensesColumnSelector { get => _expensesColumnSelector; set => SetProperty(() => ExpensesColumnSelector, ref _expensesColumnSelector, value); }

		public string PiecesPerUnitWarningMessage { get => _piecesPerUnitWarningMessage; set => SetProperty(() => PiecesPerUnitWarningMessage, ref _piecesPerUnitWarningMessage, value); }

		public bool AskAboutAutoSaveBeforeEmailAndPrintSalesOrder { get => _askAboutAutoSaveBeforeEmailAndPrintSalesOrder; set => SetProperty(() => AskAboutAutoSaveBeforeEmailAndPrintSalesOrder, ref _askAboutAutoSaveBeforeEmailAndPrintSalesOrder, value); }

		public bool DoNotRecalculateQtyAfterUnitPerCaseUpdated { get; set; }

		public bool AutomaticallyTaxRecalculation { get; set; }

		public bool CantEditSoWithLinkedPickOrder { get => _cantEditSoWithLinkedPickOrder; set => SetProperty(() => CantEditSoWithLinkedPickOrder, ref _cantEditSoWithLinkedPickOrder, value); }

		public bool HasPickOrders { get => _hasPickOrders; set => SetProperty(() => HasPickOrders, ref _hasPickOrders, value); }































		/// <summary>
		/// A null status matches none of the three cancel statuses, so the price stays visible.
		/// Only a canceled order hides it.
		/// </summary>
		public bool CanShowCustomerPrice => SalesOrderStatus is not (SaleOrderStatus.CanceledAfterShipmentCreated or SaleOrderStatus.CanceledBeforeShipmentCreated or SaleOrderStatus.CanceledFromMobile);








		

		
		 
		


























		/// <summary>
		/// The `or` combinators belong to the pattern, so this reads as an estimate with a status
		/// that is one of the three cancel statuses.
		/// </summary>
		public bool CanReopenEstimate => IsEstimate && SalesOrderStatus.HasValue && SalesOrderStatus is SaleOrderStatus.CanceledAfterShipmentCreated
																						  or SaleOrderStatus.CanceledBeforeShipmentCreated
																						  or SaleOrderStatus.CanceledFromMobile;






		/// <summary>
		/// Every cancel status counts as shipped here, including a cancel before any shipment was
		/// created.
		/// </summary>
		public bool IsShipped => SaleOrderStatusExtension.IsShipped(SalesOrderStatus) ||
								 SalesOrderStatus is SaleOrderStatus.CanceledAfterShipmentCreated
									 or SaleOrderStatus.CanceledBeforeShipmentCreated
									 or SaleOrderStatus.CanceledFromMobile;

		/// <summary>
		/// Opens the tracking panel on the order's ship orders; with none, nothing opens.
		/// </summary>
		private void ShowTrackingInfo()
		{
			// A null model or a null id list both end up as null, which the next check treats the
			// same as an empty list.
			var shipOrderIds = Model?.ShipOrderIds?.ToList();
			// With no ship orders there is nothing to track, so the panel is not opened.
			if (shipOrderIds == null || shipOrderIds.Count == 0)
			{
				return;
			}

			TrackingInfoPanel.Show(shipOrderIds);
		}

		/// <summary>
		/// Opens the commissions panel on this order and its item lines.
		/// </summary>
		private void ShowCommissions()
		{
			// Model.Id is dereferenced with `!`, so this relies on CanShowCommissions having
			// confirmed the id exists. Empty placeholder lines and lines without an id are
			// filtered out, so the panel only gets saved items.
			SaleOrderCommissionsDetailedPanel.Show(new OrderCommissionsPanelModel
			{
				OrderId = Model.Id!.Value,
				OrderType = BusinessObjectType.SaleOrder,
				OrderItems = OrderItems
					.Where(x => !x.IsEmptyItem && x.Id.HasValue)
					.Select(x => new OrderCommissionsItemPanelModel { Id = x.Id, ItemName = x.ItemName })
					.ToList()
			});
		}

		/// <summary>
		/// Commissions exist only for a saved order.
		/// </summary>
		private bool CanShowCommissions()
		{
			// Both a saved order id and an available panel instance are needed. If either is
			// missing, the command stays disabled and ShowCommissions is never reached.
			return Model?.Id != null && SaleOrderCommissionsDetailedPanel != null;
		}
	}
}
