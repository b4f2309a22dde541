/*
 * Ship order actions, task and hold handling, lookup searches and column visibility rules for the
 * ship order edit screen. The ship commands InTransit, Ship and ShipAndReceiveTransfer go through
 * RunGuardedShipAction, which uses the ShipActionCommandTag to stop a second run while one is in
 * progress before handing off to ShipInternal. The schedule and unschedule paths run without that
 * guard. The lookup searches share one paging rule: a page with Skip 0 replaces the bound
 * collection and later pages append to it. The column predicates combine a feature flag or order
 * state with the form builder's DisplayOnUi setting.
 */
using OMS.Domain.Enums;
using OMS.Domain.Enums.Orders;
using OMS.Domain.Models.Customer;
using OMS.Domain.Models.Filter;
using OMS.Domain.Models.Orders;
using OMS.Domain.Models.ShipOrders;
using OMS.Domain.Models.UserTask;
using OMS.Models.Shared;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Base.Filter;
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.Dictionaries.ShippingType;
using OMS.Models.Shared.Enums.UserTask;
using OMS.Models.Shared.Filter;
using OMS.Resources;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.ShipOrders;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.View.Core.Controls.Dialog;
using OMS.View.Core.Extensions;
using OMS.View.Core.Models;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Base.Interfaces.Order;
using OMS.ViewModels.Core.Settings.FormBuilder.Types;
using OMS.ViewModels.Customer.CustomerAccountVerification;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using static OMS.Utils.Helpers.Messenger.EventMessageTypes;

namespace OMS.ViewModels.ShipOrders.Edit;
using Dictionary = OMS.Resources.Dictionary;

public partial class ShipOrderViewModel : EditWithCustomDataViewModel<ShipOrderModel>, IOrderViewModel
{
	/// <summary>
	/// Loads the order's completed user tasks into OpenUserTasks; a single task opens straight in
	/// the web view, two or more open the selection popup, and none leaves only the empty list.
	/// </summary>
	private async void CompletedTasksList()
	{
		// An unsaved order has no Id, so there is nothing to query.
		if (!((IdModel)base.Model).Id.HasValue)
		{
			return;
		}
		IEnumerable<UserTaskListItemModel> openUserTaskList = await _userTaskService.GetByItemId(((IdModel)base.Model).Id.Value, UserTaskEntityType.ShippingOrders, UserTaskStatus.Completed);
		// A null service result becomes an empty list so the count checks below still work.
		List<UserTaskListItemModel> list = openUserTaskList?.ToList() ?? new List<UserTaskListItemModel>();
		OpenUserTasks = list;
		if (list.Count == 1)
		{
			OpenTaskInWeb(list[0]);
		}
		else if (list.Count > 1)
		{
			IsOpenTasksWebPopupOpen = true;
		}
	}

	private void UpdateTasksCount(UpdateUserTasksCountModel updateModel)
	{
		long? taskEntityId = updateModel.TaskEntity.Id;
		long? id = ((IdModel)base.Model).Id;
		// Matches the lifted nullable equality taskEntityId == id: two nulls match, but null and 0
		// do not. Counts from other entity types are ignored even when the ids match.
		if (taskEntityId.GetValueOrDefault() == id.GetValueOrDefault() && taskEntityId.HasValue == id.HasValue && updateModel.EntityType == UserTaskEntityType.ShippingOrders)
		{
			OpenUserTasksCount = updateModel.OpenUserTasksCount;
			CompletedUserTasksCount = updateModel.CompletedUserTasksCount;
		}
	}

	/// <summary>
	/// Runs only for orders tied to a sale order, because the verification input and the
	/// hold-status lookup both use SaleOrderId.
	/// </summary>
	private async void CustomerAccountVerification(BaseChildControl window)
	{
		if (!base.Model.SaleOrderId.HasValue)
		{
			return;
		}
		ViewParams["InputParameter"] = new CustomerAccountVerificationInputModel
		{
			SaleOrderId = base.Model.SaleOrderId,
			CustomerId = base.Model.CustomerId.GetValueOrDefault(),
			OrderId = base.Id,
			OrderNumber = base.Model.ShipOrderNumber,
			Type = BusinessObjectType.ShipOrder
		};
		DialogResult adminModeDialogResult = _navigationExplorer.ShowCustomerAccountVerificationDialog();
		// Result is a nullable bool, so a dialog closed without a choice counts the same as a
		// refusal.
		if (adminModeDialogResult.Result.HasValue && adminModeDialogResult.Result.Value)
		{
			// The override info sits two levels deep, as the output of a nested DialogResult; only
			// its presence triggers the server override and the local Ovveriden status.
			if (adminModeDialogResult.GetOutputResult<DialogResult>()?.GetOutputResult<HoldedOrderAdminOverrideInfoDto>() != null)
			{
				await _shipOrderService.Override(((IdModel)base.Model).Id.GetValueOrDefault());
				HoldOnStatus = Shared.Common.Enums.HoldOnStatus.Ovveriden;
				await RefreshInternal();
			}
		}
		// Runs whether or not the dialog was confirmed, so the transaction panel, the item
		// quantities and the open-sale-order message all reflect the hold status after any
		// verification attempt.
		CustomerHoldOnInfoModel customerHoldOnInfo = await _customerService.GetHoldOnStatusAsync(base.Model.CustomerId.Value, base.Model.SaleOrderId.Value);
		await TransactionPanel.RefreshDataAsync(false);
		TransactionPanel.CustomerSummaryInfo.CustomerHoldOnInfo = customerHoldOnInfo;
		RearmShipOrderItemsAfterHold();
		Messenger.Send(HaveOpenSaleOrderChanged, ((IdModel)base.Model).Id);
	}

	/// <summary>
	/// Iterates a snapshot of the non-empty items, so the placeholder empty row is left alone. Each
	/// item is re-raised and its Qty is reset to Available; for example, Available 7 sets Qty to 7.
	/// </summary>
	private void RearmShipOrderItemsAfterHold()
	{
		foreach (ShipOrderItemViewModel item in (from x in ShipOrderItems
			where !x.IsEmptyItem
			select x).ToList())
		{
			item.Raise();
			item.Qty = item.Available;
		}
	}

	private async Task<bool> SearchCustomerShippingAddress(SearchFilterModel filter)
	{
		IList<CustomerAddressDto> customerAddresses = await _customerService.SearchExtendedShippingAddresses(base.Model.CustomerId.Value, filter);
		// Skip 0 marks the first page and rebuilds the collection, while any later Skip appends.
		// For example, Skip 0 with Take 20 gives a fresh list of up to 20, and Skip 20 adds the
		// next page.
		if (((BaseFilter)filter).Skip == 0L)
		{
			ShippingAddresses = new ObservableRangeCollection<CustomerAddressDto>(customerAddresses);
		}
		else
		{
			ShippingAddresses.AddRange(customerAddresses);
		}
		// Reports whether this page returned anything, so an empty page reads as false.
		return customerAddresses.Any();
	}

	private bool CanOpenCompletedTask()
	{
		return base.Model.CompletedUserTasksCount > 0;
	}

	/// <summary>
	/// Calls ShipInternal directly, without the command guard, and returns true whatever the
	/// outcome.
	/// </summary>
	public async Task<bool> SaveAndSchedule(BaseChildControl window)
	{
		await ShipInternal(window, ShipOrderActionType.Schedule, false);
		return true;
	}

	public async Task<bool> BackToScheduled(BaseChildControl window)
	{
		// While the route has been printed, the move back is refused unless
		// AllowEditSoIfDocumentsPrintOnRoutes is set. Every exit path returns true.
		if (!AllowEditSoIfDocumentsPrintOnRoutes && base.Model.PrintedRoute)
		{
			_messageDialog.Show(Dictionary.RoutePrinted, MessageType.Warning, MessageBoxButton.OK);
			return true;
		}
		if (_messageDialog.Show(Dictionary.m_areYouSure, MessageType.Question, MessageBoxButton.YesNo) != MessageBoxResult.Yes)
		{
			return true;
		}
		// The busy indicator covers both the server call and the reload of the screen data.
		this.Wait(state: true);
		await _shipOrderService.BackToScheduled(((IdModel)base.Model).Id);
		await ((BaseViewModel)this).RefreshData();
		this.Wait(state: false);
		return true;
	}

	private async Task<bool> BackToUnScheduled(BaseChildControl window)
	{
		// Same printed-route check and confirmation as BackToScheduled, but calls
		// BackToUnScheduled on the server.
		if (!AllowEditSoIfDocumentsPrintOnRoutes && base.Model.PrintedRoute)
		{
			_messageDialog.Show(Dictionary.RoutePrinted, MessageType.Warning, MessageBoxButton.OK);
			return true;
		}
		if (_messageDialog.Show(Dictionary.m_areYouSure, MessageType.Question, MessageBoxButton.YesNo) != MessageBoxResult.Yes)
		{
			return true;
		}
		this.Wait(state: true);
		await _shipOrderService.BackToUnScheduled(((IdModel)base.Model).Id);
		await ((BaseViewModel)this).RefreshData();
		this.Wait(state: false);
		return true;
	}

	private async Task<bool> SaveAndUnSchedule(BaseChildControl window)
	{
		await ShipInternal(window, ShipOrderActionType.UnSchedule, false);
		return true;
	}

	/// <summary>
	/// Returns false without acting when a command with the same tag is already running.
	/// </summary>
	private async Task<bool> RunGuardedShipAction(BaseChildControl window, ShipOrderActionType shipAction)
	{
		if (!_commandExecutionManager.CheckCommandCanExecute(ShipActionCommandTag))
		{
			return false;
		}
		_commandExecutionManager.SetCommandRunning(ShipActionCommandTag);
		try
		{
			return await ShipInternal(window, shipAction, false);
		}
		finally
		{
			// Clearing the tag in finally means an exception in ShipInternal does not leave ship
			// actions blocked for good.
			_commandExecutionManager.SetCommandFinished(ShipActionCommandTag);
		}
	}

	/// <summary>
	/// The guard's result is discarded, so callers always receive true.
	/// </summary>
	private async Task<bool> InTransit(BaseChildControl window)
	{
		await RunGuardedShipAction(window, ShipOrderActionType.InTransit);
		return true;
	}

	private async Task<bool> Ship(BaseChildControl window)
	{
		await RunGuardedShipAction(window, ShipOrderActionType.Ship);
		return true;
	}

	/// <summary>
	/// Uses the same ShipOrderActionType.Ship as Ship.
	/// </summary>
	private async Task<bool> ShipAndReceiveTransfer(BaseChildControl window)
	{
		await RunGuardedShipAction(window, ShipOrderActionType.Ship);
		return true;
	}

	private async Task<bool> ShowPrintDialogWindow(BaseChildControl window, long id)
	{
		// The dialog appears only when the company setting ShowPrintingDialogAfterPicking is on;
		// otherwise the method returns true at once.
		if (!(await _companySettingsProvider.Get()).ShowPrintingDialogAfterPicking)
		{
			return true;
		}
		DialogControl<IEnumerable<OrderPrintDialogTypes>> dialog = new DialogControl<IEnumerable<OrderPrintDialogTypes>>(typeof(UserControls.Orders.OrderPrintDialog));
		// Pick ticket, labels and invoice are always offered. Cases, cartons and pallets are added
		// only when their Can* checks pass for this window.
		List<OrderPrintDialogTypes> types = new List<OrderPrintDialogTypes>
		{
			OrderPrintDialogTypes.PickTicket,
			OrderPrintDialogTypes.Labels,
			OrderPrintDialogTypes.Invoice
		};
		if (CanPrintCaseLabels(window))
		{
			types.Add(OrderPrintDialogTypes.Cases);
		}
		if (CanPrintCartons(window))
		{
			types.Add(OrderPrintDialogTypes.Cartons);
		}
		if (CanPrintPallets(window))
		{
			types.Add(OrderPrintDialogTypes.Pallets);
		}
		OrderPrintDialogModel dialogModel = new OrderPrintDialogModel
		{
			Mode = ControlMode.Default,
			PrintTypes = types
		};
		IEnumerable<OrderPrintDialogTypes> printResult = await dialog.ShowDialog<object>(dialogModel);
		this.Wait(state: true);
		if (printResult == null)
		{
			return true;
		}
		OrderPrintDialogTypes[] orderTypes = printResult as OrderPrintDialogTypes[] ?? printResult.ToArray();
		// Pick ticket, cartons, pallets and invoice first pass through CheckChangedAndQuickSave;
		// if that returns false, nothing is printed. Labels and cases skip this step.
		if (orderTypes.Contains(OrderPrintDialogTypes.PickTicket) || orderTypes.Contains(OrderPrintDialogTypes.Cartons) || orderTypes.Contains(OrderPrintDialogTypes.Pallets) || orderTypes.Contains(OrderPrintDialogTypes.Invoice))
		{
			if (!await CheckChangedAndQuickSave(null, true))
			{
				this.Wait(state: false);
				return true;
			}
		}
		// Only the first matching branch prints. For example, choosing PickTicket and Invoice
		// prints just the pick report. Without an Id, a PickTicket choice falls through to the
		// later checks.
		if (orderTypes.Contains(OrderPrintDialogTypes.PickTicket) && ((EditViewModel)this).Id.HasValue)
		{
			IList<Models.Schedule.Common.ScheduleShippingItemDto> scheduleItems = await _shippingScheduleService.LoadScheduleItems(new long[1] { ((EditViewModel)this).Id.Value }, false);
			await _shipOrderPrintService.PrintPickReport(null, scheduleItems.ToList());
		}
		else if (orderTypes.Contains(OrderPrintDialogTypes.Labels))
		{
			await PrintReportInternal(window, false, false, false, true);
		}
		else if (orderTypes.Contains(OrderPrintDialogTypes.Cases))
		{
			await PrintCaseLabelsInternal(window, false);
		}
		else if (orderTypes.Contains(OrderPrintDialogTypes.Cartons))
		{
			// Cartons print the pick report first and then the carton labels built from the order
			// items and packing items.
			IList<Models.Schedule.Common.ScheduleShippingItemDto> scheduleItems2 = await _shippingScheduleService.LoadScheduleItems(new long[1] { ((EditViewModel)this).Id.Value }, false);
			await _shipOrderPrintService.PrintPickReport(null, scheduleItems2.ToList());
			await _shipOrderLabelPrintHelper.PrintCartonLabels(window, base.Model, GerOrderItems(false, true), base.Model.PackingItems);
		}
		else if (orderTypes.Contains(OrderPrintDialogTypes.Pallets))
		{
			await _shipOrderLabelPrintHelper.PrintPalletLabels(window, base.Model, base.Model.PackingItems, null);
		}
		else if (orderTypes.Contains(OrderPrintDialogTypes.Invoice))
		{
			// Invoices use the id argument, not the view model's Id.
			await _shipOrderPrintManager.PrintInvoices(window, new List<long> { id }, true, null, false);
		}
		this.Wait(state: false);
		return true;
	}

	private async Task<bool> SearchTruckTypesByName(SearchFilterModel filter)
	{
		// Only the search text goes to the service. Skip is used here just to choose between
		// replacing and appending.
		IList<NameDto> names = await _truckTypeService.Search(new NameFilter
		{
			Name = filter.Search
		});
		if (((BaseFilter)filter).Skip == 0L)
		{
			TruckTypes = new ObservableRangeCollection<NameDto>(names);
		}
		else
		{
			TruckTypes.AddRange(names);
		}
		return names.Any();
	}

	private async Task RefreshView()
	{
		// After a 50 ms delay, the refresh is posted to the caller's synchronization context.
		// TaskScheduler.FromCurrentSynchronizationContext throws if the calling thread has no
		// context, so this must be called from the UI thread.
		await Task.Delay(50).ContinueWith(delegate
		{
			OrderItemsView.Refresh();
		}, TaskScheduler.FromCurrentSynchronizationContext());
	}

	private async Task RefreshExpenseView()
	{
		await Task.Delay(50).ContinueWith(delegate
		{
			ExpensesView.Refresh();
		}, TaskScheduler.FromCurrentSynchronizationContext());
	}

	private void OpenItemQuickView(long? itemId)
	{
		// A null id does nothing. Showing the item panel hides the customer quick view, so only
		// one panel is visible.
		if (itemId.HasValue)
		{
			((DetailedPanelViewModel)ItemQuickViewDetailedPanel).Show(itemId);
			((DetailedPanelViewModel)CustomerQuickViewDetailedPanel).IsVisiblePanel = false;
		}
	}

	private bool CanOpenCustomerTransactions()
	{
		return base.Model.CustomerId.HasValue;
	}

	private void OpenCustomerTransactions()
	{
		// The customer name and main phone are placed in ViewParams before the customer list
		// opens. A missing Customer object passes a null phone.
		ViewParams["OpenCustomerListName"] = base.Model.CustomerName;
		ViewParams["OpenCustomerLisPhone"] = base.Model.Customer?.MainPhone;
		_navigationExplorer.ShowCustomerList();
	}

	private async Task<bool> SearchShippingTypes(SearchFilterModel filter)
	{
		// Copies the search text, paging and sort settings from the generic filter into the
		// shipping-type filter.
		ShippingTypeFilter shippingTypeFilter = new ShippingTypeFilter();
		shippingTypeFilter.Name = filter.Search;
		shippingTypeFilter.Take = ((BaseFilter)filter).Take;
		shippingTypeFilter.Skip = ((BaseFilter)filter).Skip;
		shippingTypeFilter.OrderBy = ((BaseFilter)filter).OrderBy;
		shippingTypeFilter.OrderDirection = ((BaseFilter)filter).OrderDirection;
		IList<ShippingTypeDto> shippingTypeDtos = await _shippingTypeService.Search(shippingTypeFilter);
		if (((BaseFilter)filter).Skip == 0L)
		{
			ShippingTypes = new ObservableCollection<ShippingTypeDto>(shippingTypeDtos);
		}
		else
		{
			ShippingTypes.AddRange(shippingTypeDtos);
		}
		return shippingTypeDtos.Any();
	}

	private bool ShowAreaColumn()
	{
		// The column shows only when the feature flag is on and DisplayOnUi is explicitly true. A
		// missing ShipOrder or Area setting hides it.
		if (ShowArea)
		{
			bool? displayOnUi = _formBuilderSettingsManager.FormBuilderSettingsViewModel.ShipOrder?.Area?.DisplayOnUi;
			if (displayOnUi == true)
			{
				return true;
			}
		}
		return false;
	}

	private bool ShowBrandColumn()
	{
		if (UseBrands)
		{
			bool? displayOnUi = _formBuilderSettingsManager.FormBuilderSettingsViewModel.ShipOrder?.Brand?.DisplayOnUi;
			if (displayOnUi == true)
			{
				return true;
			}
		}
		return false;
	}

	private bool ShowCategoryColumn()
	{
		if (UseCategories)
		{
			bool? displayOnUi = _formBuilderSettingsManager.FormBuilderSettingsViewModel.ShipOrder?.Category?.DisplayOnUi;
			if (displayOnUi == true)
			{
				return true;
			}
		}
		return false;
	}

	private bool ShowUomColumn()
	{
		if (HasUom)
		{
			bool? displayOnUi = _formBuilderSettingsManager.FormBuilderSettingsViewModel.ShipOrder?.UOM?.DisplayOnUi;
			if (displayOnUi == true)
			{
				return true;
			}
		}
		return false;
	}

	private bool ShowAvailColumn()
	{
		// The available column is hidden for Void and HeldVoid orders whatever the form builder
		// says.
		if (base.Model.Bucket != ShipOrderBucket.Void && base.Model.Bucket != ShipOrderBucket.HeldVoid)
		{
			bool? displayOnUi = _formBuilderSettingsManager.FormBuilderSettingsViewModel.ShipOrder?.ShipAvailable?.DisplayOnUi;
			if (displayOnUi == true)
			{
				return true;
			}
		}
		return false;
	}

	private bool ShowUnitPerCaseColumn()
	{
		// Missing item form-builder settings hide the column.
		IItemFormBuilderSettingsViewModel item = _formBuilderSettingsManager.FormBuilderSettingsViewModel.Item;
		bool showsField;
		if (item == null)
		{
			showsField = false;
		}
		else
		{
			// The column counts as displayed when any selected DisplayOnUi option is of the Field
			// type. A null option list gives null, which GetValueOrDefault turns into false.
			bool? hasFieldOption = item.UnitsPerCase?.DisplayOnUiSelectorSelectedOptions?.Any((x) => x.Type == OMS.Models.Shared.Settings.FormBuilder.SimpleTypes.DisplaySelectorType.Field);
			showsField = hasFieldOption.GetValueOrDefault();
		}
		// Even a displayed field stays hidden unless EnableCasesForShipOrder is on.
		if (showsField)
		{
			return EnableCasesForShipOrder;
		}
		return false;
	}

	private bool ShowNumOfCasesColumn()
	{
		IItemFormBuilderSettingsViewModel item = _formBuilderSettingsManager.FormBuilderSettingsViewModel.Item;
		bool showsField;
		if (item == null)
		{
			showsField = false;
		}
		else
		{
			// Same Field-option test as the units-per-case column, applied to NumOfCases.
			bool? hasFieldOption = item.NumOfCases?.DisplayOnUiSelectorSelectedOptions?.Any((x) => x.Type == OMS.Models.Shared.Settings.FormBuilder.SimpleTypes.DisplaySelectorType.Field);
			showsField = hasFieldOption.GetValueOrDefault();
		}
		if (showsField)
		{
			return EnableCasesForShipOrder;
		}
		return false;
	}
}
