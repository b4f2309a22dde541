/*
 * Handles part of editing a sale order: it removes line and order discounts, loads and picks the
 * order's e-commerce channel, wires the split, tag, search, landed-cost and attach-files commands
 * to their handlers, and warns about duplicate items. It also keeps the order's flags, indexes and
 * statuses in step with its lines. Most helpers choose lines the same way: the selected lines if
 * any are selected, otherwise every line that qualifies. Discount removal has a fixed order: line
 * totals are set first, then order totals, payment-term amounts and the discount flags are
 * recomputed from them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows;
using MireDex.Client.Commands;
using OMS.Core.Base;
using OMS.Domain.Base.Interfaces;
using OMS.Domain.Models.Filter;
using OMS.Domain.Models.Measurements;
using OMS.Domain.Models.SaleOrders;
using OMS.Domain.Models.Schedule.Common.Interfaces;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Item.SellingItem;
using OMS.Models.Shared.Warehouse;
using OMS.Shared.Common.Discount.Interfaces.Models;
using OMS.Shared.Common.Discount.Interfaces.Models.Item;
using OMS.Shared.Common.Discount.Interfaces.Models.Order;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.SaleOrder;
using OMS.Shared.Common.Models;
using OMS.Utils;
using OMS.View.Core.Models;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Core.AttachFiles;
using OMS.ViewModels.Core.Base.Interfaces;
using OMS.ViewModels.Core.Base.Interfaces.Order;
using OMS.ViewModels.Core.Base.Order;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Payments.Interfaces;
using OMS.ViewModels.Item.Warehouses.DetailedPanel;
using OMS.ViewModels.LandedCost.DetailedPanels;
using OMS.ViewModels.SaleOrder.Base;
using OMS.ViewModels.SaleOrder.Managers.Models;
using OMS.ViewModels.ShipOrders.ScheduleList.DetailedPanels.Schedule;
using Microsoft.VisualStudio.Threading;

namespace OMS.ViewModels.SaleOrder.Edit
{
	public partial class SaleOrderViewModel : BaseOrderWithCustomDataViewModel<SaleOrderModel, SaleOrderItemModel, SaleOrderItemViewModel>, ICustomerPaymentBasedViewModel, IPaymentBasedViewModel, IDiscountableOrderModel, IDiscountableOrder, IDiscountable, ICanAttachFileViewModel, ISaleOrderViewModel, IBaseViewModel, ICustomerHoldOrder, IContainsMarkerDetailedPanel, ISyncEntityViewModel, IIdModel, ICalculateOrderTotal, IInvoiceDetailedPanelParent, IAddFreightParentViewModel, IHandleEscOrder, IAskAndQuickSaveViewModel<SaleOrderModel>
	{
		/// <summary>
		/// Uses the selected lines that are non-empty, non-header and discounted, or all such lines
		/// when nothing is selected, so a selection narrows the removal.
		/// </summary>
		private void RemoveDiscount()
		{
			List<SaleOrderItemViewModel> list =
				!OrderItems.Any(x => x.Selected)
					? OrderItems.Where(x => !x.IsEmptyItem && !x.IsHeader && x.IsDiscountApplied).ToList()
					: OrderItems.Where(x => x.Selected && !x.IsEmptyItem && !x.IsHeader && x.IsDiscountApplied).ToList();
			List<IDiscountableItemModel> allItems = list.Select(x => (IDiscountableItemModel) x).ToList();
			// The discount manager recomputes these lines' totals before each line refreshes its
			// own total and raises its change notifications below.
			_discountManager.SetTotalAmountInternal(allItems);

			foreach (SaleOrderItemViewModel item in list)
			{
				item.UpdateTotalAmount();
				item.RaisePropertiesChanged();
			}

			// Clearing the order-level amount and rate here means the totals recalculated next no
			// longer include an order discount.
			DiscountAmount = null;
			DiscountRate = null;

			RaisePropertiesChanged();
			CalculateTotalAmount();
			// Payment-term amounts are recomputed from every non-empty line, not only the ones
			// just changed, because they follow the new order total.
			ChangePaymentTermAmounts(false, (from x in OrderItems
								where !x.IsEmptyItem
								select x).ToArray());
			CheckItemsHasDiscount();
		}

		/// <summary>
		/// The command is enabled whenever an order-level discount amount exists; otherwise it
		/// needs at least one discounted non-empty line in scope, meaning the selected lines or all
		/// lines when none are selected.
		/// </summary>
		private bool CanRemoveDiscount()
		{
			if (DiscountAmount != null)
			{
				return true;
			}

			var selectedItems = !OrderItems.Any(x => x.Selected)
				? OrderItems.Where(x => !x.IsEmptyItem && x.IsDiscountApplied).ToList()
				: OrderItems.Where(x => x.Selected && !x.IsEmptyItem && x.IsDiscountApplied).ToList();

			if (selectedItems.Count == 0)
			{
				return false;
			}

			return true;
		}

		public ObservableRangeCollection<NameDto> EcommerceChannels { get => _ecommerceChannels; set { _ecommerceChannels = value; RaisePropertyChanged(() => EcommerceChannels); } }

		public bool CanEditEcommerceChannel => !IsFromEcp;

		/// <summary>
		/// The channel id is set first, so the customer-assignment prompt sees the new channel; a
		/// null choice clears the id.
		/// </summary>
		private async Task SelectEcommerceChannelAsync(NameDto value)
		{
			ECommerceChannelId = value?.Id;

			await AskToAssignEcommerceChannelToCustomer();
		}

		/// <summary>
		/// Builds the list with the "none" entry first, then appends the channels from the service.
		/// </summary>
		public async Task LoadEcommerceChannels()
		{
			var channels = new List<NameDto>
			{
				new() {Name = Resources.Dictionary.l_none}
			};

			// A null result from the service is treated as an empty list, so the list then holds
			// only the "none" entry.
			channels.AddRange((await _eCommerceChannelService.LoadShortChannels()) ?? Enumerable.Empty<NameDto>());
			EcommerceChannels = new ObservableRangeCollection<NameDto>(channels);

			// Raised because the selected channel is looked up in the list, and the new list may
			// now contain the order's channel id.
			RaisePropertyChanged(() => SelectedEcommerceChannel);
		}
		public event EventHandler<IList<DoorMeasurementItemModel>> UpdateRequirementAfterSplitRequested;
		public DelegateCommand AttachFilesCommand => GetCommand(() => AttachFilesCommand, AttachFiles);
		public SimpleAsyncDelegateCommand SplitSaleOrderCommand => GetAsyncCommand(() => SplitSaleOrderCommand, SplitSaleOrder, CanSplitSaleOrder);
		/// <summary>
		/// Runs the save-and-split through the related-order check, and is enabled by the save
		/// manager's check that can save and close without validation.
		/// </summary>
		public AsyncDelegateCommand<BaseChildControl> ProcessAndSplitCommand => GetAsyncCommand(() => ProcessAndSplitCommand, x => RunProcessWithRelatedOrderCheck(ProcessAndSplit, x), _saleOrderSaveManager.CanSaveAndCloseWithoutValidate);
		public SimpleAsyncDelegateCommand SplitSaleOrderByAvailabilityCommand => GetAsyncCommand(() => SplitSaleOrderByAvailabilityCommand, SplitSaleOrderByAvailability, CanSplitSaleOrderByAvailability);
		public DelegateCommand ItemWarehouseStockInfoCommand => GetCommand(() => ItemWarehouseStockInfoCommand, ItemWarehouseStockInfo, CanOpenItemWarehouseStockInfo);
		public DelegateCommand BulkApplyTagsCommand => GetCommand(() => BulkApplyTagsCommand, BulkApplyTags, CanBulkApplyTags);
		public DelegateCommand BulkDeleteTagsCommand => GetCommand(() => BulkDeleteTagsCommand, BulkDeleteTags, CanBulkApplyTags);
		/// <summary>
		/// Enabled when editing is allowed with linked pick orders, or when the order is not
		/// limited to serviced items.
		/// </summary>
		public SimpleAsyncDelegateCommand MultiSplitSaleOrderCommand => GetAsyncCommand(() => MultiSplitSaleOrderCommand, MultiSplitSaleOrder, () => IsEditingEnabledWithLinkedPickOrders || !CanAddOnlyServicedItems);
		public AsyncDelegateCommand<SearchFilterModel> SearchWarehousesCommand => GetAsyncCommand(() => SearchWarehousesCommand, SearchWarehouses);
		public AsyncDelegateCommand<SearchFilterModel> SearchAllocationWarehousesCommand => GetAsyncCommand(() => SearchAllocationWarehousesCommand, SearchAllocationWarehouses);
		public AsyncDelegateCommand<SearchFilterModel> SearchItemsByNameCommand => GetAsyncCommand(() => SearchItemsByNameCommand, SearchItemsByName);
		public SimpleAsyncDelegateCommand SplitSaleOrderItemsByAvailabilityCommand => GetAsyncCommand(() => SplitSaleOrderItemsByAvailabilityCommand, SplitSaleOrderItemsByAvailability, CanSplitSaleOrderItemsByAvailability);
		public DelegateCommand RecalculateStatusByAvailabilityCommand => GetCommand(() => RecalculateStatusByAvailabilityCommand, RecalculateStatusByAvailabilityInternal);
		public DelegateCommand CopyExpenseActualCostToRateCommand => GetCommand(() => CopyExpenseActualCostToRateCommand, CopyExpenseActualCostToRate);
		public DelegateCommand CopyExpenseCostToRateCommand => GetCommand(() => CopyExpenseCostToRateCommand, CopyExpenseCostToRate);
		public DelegateCommand CopyExpenseActualCostToCostCommand => GetCommand(() => CopyExpenseActualCostToCostCommand, CopyExpenseActualCostToCost);
		public DelegateCommand OpenLandedCostWindowCommand => GetCommand(() => OpenLandedCostWindowCommand, OpenLandedCostWindow);
		public DelegateCommand ShowLinkedLandedCostCommand => GetCommand(() => ShowLinkedLandedCostCommand, ShowLinkedLandedCost);
		public DelegateCommand ReapplyLandedCostCommand => GetCommand(() => ReapplyLandedCostCommand, ReapplyLandedCost);
		public ObservableRangeCollection<SellingItemModel> Items { get => _items; set => SetProperty(() => Items, ref _items, value); }

		public ScheduleShipOrderDetailedPanelViewModel ScheduleOrderDetailedPanel { get => _scheduleOrderDetailedPanel; set => SetProperty(() => ScheduleOrderDetailedPanel, ref _scheduleOrderDetailedPanel, value); }
		public SourceOrderLandedCostLinkedDetailedPanelViewModel OrderLandedCostLinkedDetailedPanelViewModel { get => _orderLandedCostLinkedDetailedPanelViewModel; set => SetProperty(() => OrderLandedCostLinkedDetailedPanelViewModel, ref _orderLandedCostLinkedDetailedPanelViewModel, value); }

		public AttachFilesListViewModel AttachFilesList { get => _attachFilesList; set => SetProperty(() => AttachFilesList, ref _attachFilesList, value); }
		public bool LinkItemDescriptionToCustomer { get; set; }
		public bool DontAutomaticallyAllocateFromStorageLocation { get; set; }
		public bool AutomateLinkingItemDescriptionToCustomer { get; set; }

		public override BusinessObjectType BusinessObjectType => BusinessObjectType.SaleOrder;

		public SplitSaleOrderCopyModel SplitSaleOrderCopyModel { get; set; }
		/// <summary>
		/// False when no warehouse is set.
		/// </summary>
		public bool IgnoreCustomItemTaxCodes => Warehouse?.IgnoreCustomItemTaxCodes ?? false;
		public ObservableRangeCollection<WarehouseDto> Warehouses { get => _warehouses; set => SetProperty(() => Warehouses, ref _warehouses, value); }
		public ObservableRangeCollection<WarehouseDto> AllocationWarehouses { get => _allocationWarehouses; set => SetProperty(() => AllocationWarehouses, ref _allocationWarehouses, value); }
		public bool SplittedSaleOrder { get; set; }
		public IList<DoorMeasurementItemModel> SplittedRequirements { get; set; }
		protected bool ExcludeWarehouseTypeStores { get; set; }
		protected bool ExcludeSalesTypeInAllocationStores { get; set; }
		public bool HasUom { get => _hasUom; set { _hasUom = value; RaisePropertyChanged(() => HasUom); } }
		public bool CanSplitItemsByAvailability { get => _canSplitItemsByAvailability; set { _canSplitItemsByAvailability = value; RaisePropertyChanged(() => CanSplitItemsByAvailability); } }
		public string SplitOrderDraftJson { get; set; }
		/// <summary>The split comparison's own draft (its customers' lines), kept apart from the split order's draft.</summary>
		public string SplitComparisonDraftJson { get; set; }
		public bool UseItemSelector { get; set; }
		public ItemWarehouseInfoDetailedViewModel ItemWarehouseInfoDetailedViewModel { get => _itemWarehouseInfoDetailedViewModel; set => SetProperty(() => ItemWarehouseInfoDetailedViewModel, ref _itemWarehouseInfoDetailedViewModel, value); }
		public SetFocusModel ItemFocusModel { get => _itemFocusModel; set => SetProperty(() => ItemFocusModel, ref _itemFocusModel, value); }

		/// <summary>
		/// The item is applied to the line only when the value really changes; that task is started
		/// and not awaited.
		/// </summary>
		public SellingItemModel SelectedSearchItem { get => _selectedSearchItem; set { if (SetProperty(() => SelectedSearchItem, ref _selectedSearchItem, value)) SetSelectedItem(value).Forget(); } }

		/// <summary>
		/// If any settings object in the chain is null, the display name is null and the text is
		/// just "Save &amp; ".
		/// </summary>
		public string ProcessAndSplitButtonText => "Save & " + _formBuilderSettingsManager.FormBuilderSettingsViewModel?.SaleOrder?.SplitShipping?.DisplayName;

		/// <summary>
		/// Returns true when the caller may go on; false only when the user cancels the duplicate
		/// warning.
		/// </summary>
		public async Task<bool> CheckItemDuplicate(MessageDialog messageDialog, SellingItemModel item, SaleOrderItemViewModel currentItem)
		{
			// With the warning setting off, or with no item, no check is made.
			if (!(await _companySettingsProvider.Get()).WarningDuplicatedItemOnSO || item == null)
			{
				return true;
			}

			// The current line is left out so choosing an item again on the same line is not a
			// duplicate; lines with no item never match.
			if (OrderItems.Where(x => !x.Equals(currentItem)).ToList().All(x => x.SelectedItemShortModel?.Id != item.Id))
			{
				return true;
			}
			else
			{
				// Only OK lets the duplicate item be added.
				return messageDialog.Show(Resources.Dictionary._mDuplicateItemOnSo, MessageType.Warning, MessageBoxButton.OKCancel) == MessageBoxResult.OK;
			}
		}
		/// <summary>
		/// The early returns keep HasUom at its last value when the list is empty or changes are
		/// suppressed, rather than resetting it.
		/// </summary>
		public void UpdateUom()
		{
			if (OrderItems == null || OrderItems.Count == 0)
			{
				return;
			}

			if (SuppressPropertyChange)
			{
				return;
			}

			// True if any line with an item has a unit of measure id; lines without an item are
			// ignored.
			HasUom = OrderItems.Where(x => x.SelectedItemShortModel != null).Any(x => x.SelectedItemShortModel.UnitOfMeasureId.HasValue);
			ColumnSelector.Refresh();
		}
		/// <summary>
		/// As with HasUom, an empty list leaves the flag unchanged; otherwise it is true when any
		/// non-empty line is still unprocessed.
		/// </summary>
		public void UpdateCanSplitItemsByAvailability()
		{
			if (OrderItems == null || OrderItems.Count == 0)
			{
				return;
			}

			CanSplitItemsByAvailability = OrderItems.Any(x => !x.IsEmptyItem && !x.IsProcessed);
		}
		/// <summary>
		/// Empty rows are skipped, so real lines get contiguous indexes: lines A, empty, B give A
		/// index 0 and B index 1.
		/// </summary>
		public void UpdateItemIndexes()
		{
			var items = OrderItems.Where(x => !x.IsEmptyItem).ToList();

			for (int i = 0; i < items.Count; i++)
			{
				items[i].Model.Index = i;
			}

			UpdateRowNumbers();
		}
		/// <summary>
		/// Closes at most one panel per Escape, checking compare prices, then item addition info,
		/// then attached files; true tells the caller the key was used.
		/// </summary>
		public bool EscapeHandle()
		{
			if (IsSaleOrderComparePricesShowing)
			{
				IsSaleOrderComparePricesShowing = false;
				return true;
			}

			if (ItemAdditionInfo.IsVisiblePanel)
			{
				ItemAdditionInfo.IsVisiblePanel = false;
				return true;
			}

			if (AttachFilesList.IsVisiblePanel)
			{
				AttachFilesList.IsVisiblePanel = false;
				return true;
			}

			return false;
		}

		/// <summary>
		/// With ignoreSelected false the selected lines are used; when nothing is selected, or
		/// ignoreSelected is true, every line that can move to ready-to-ship by availability is
		/// used.
		/// </summary>
		public void RecalculateStatusByAvailability(bool ignoreSelected = false)
		{
			if (OrderItems == null || OrderItems.Count == 0)
			{
				return;
			}

			var items = new List<SaleOrderItemViewModel>();

			if (!ignoreSelected)
			{
				items = OrderItems.Where(x => x.Selected).ToList();
			}

			if (!items.Any())
			{
				items = OrderItems.Where(x => x.CanChangeToReadyToShipByAvailable).ToList();
			}

			foreach (var item in items)
			{
				// Checked again because selected lines may not qualify; those are left as they
				// are.
				if (item.CanChangeToReadyToShipByAvailable)
				{
					// Each qualifying line is moved to a specific pick-order allocation with no
					// not-reserve subtype before its status is recomputed.
					item.AllocationType = AllocationType.SpecificPickOrder;
					item.NotReserveAllocationSubType = NotReserveAllocationSubType.None;
					item.UpdateStatus(false);
				}
			}
		}

		/// <summary>
		/// The channel of the order among the loaded channels; the "none" entry when the order has
		/// no channel. Choosing one sets the order's channel and asks to assign it to the customer.
		/// </summary>
		public NameDto SelectedEcommerceChannel
		{
			get => EcommerceChannels?.FirstOrDefault(x => x.Id == ECommerceChannelId);
			set => SelectEcommerceChannelAsync(value).Forget();
		}

		/// <summary>
		/// Saves and processes the order with split shipping on, so its lines ship on their split
		/// quantities.
		/// </summary>
		private async Task<bool> ProcessAndSplit(BaseChildControl window)
		{
			// Set on the model before saving so the saved order carries split shipping; the
			// property change keeps bindings on SplitShipping current.
			Model.SplitShipping = true;
			RaisePropertyChanged(() => SplitShipping);

			return await _saleOrderSaveManager.SaveAndCloseAfterValidation(_saleOrderSaveManager.SaveAndClose, window);
		}
	}
}
