/*
 * Turns a purchase order's expense and item models into row view models and wires the order's
 * transaction panel once it has initialized. Each row is resolved from the dependency container,
 * gets the order view model as its parent, and is initialized before or while it is filled from
 * its model. InitPurchaseOrderItems builds one flat list in display order: a group header row, its
 * sub-item rows, then its footer row, with plain items in input order. TryInitDetail initializes a
 * detail panel and logs any failure instead of throwing, and TransactionPanel_Initialized copies
 * order data into the panel after it raises its Initialized event.
 */
using Microsoft.VisualStudio.Threading;
using OMS.Domain.Models.PurchaseOrders;
using OMS.Managers.Core;
using OMS.Models.Shared.Item.SellingItem;
using OMS.Models.Shared.PurchaseOrder;
using OMS.Remote.Services.Orders.PurchaseOrder;
using OMS.Shared.Common.Enums.Item;
using OMS.Shared.Common.Enums.PurchaseOrder;
using OMS.Shared.Common.Extensions;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.PurchaseOrder.Edit.PaymentTerms;
using OMS.ViewModels.TransactionPanel;

namespace OMS.ViewModels.PurchaseOrder.Edit.Commands;

public abstract class BaseInitPurchaseOrderCommand : AsyncCommandBase<PurchaseOrderViewModel, bool>
{
	protected BaseInitPurchaseOrderCommand(PurchaseOrderService purchaseOrderService)
	{
		PurchaseOrderService = purchaseOrderService;
	}

	protected PurchaseOrderService PurchaseOrderService { get; }

	protected List<PurchaseOrderExpenseViewModel> InitPurchaseOrderExpenses(PurchaseOrderViewModel viewModel,
		IList<PurchaseOrderExpenseModel>? modelExpenses = null)
	{
		// A null argument falls back to the expenses already on the order model; an empty source
		// gives an empty list.
		var expenses = modelExpenses ?? viewModel.Model.PurchaseOrderExpenses;

		var purchaseOrderExpenses = new List<PurchaseOrderExpenseViewModel>();

		foreach (var expenseItem in expenses)
		{
			var orderExpenseViewModel =
				DependencyLocatorBase.DependencyContainer.Resolve<PurchaseOrderExpenseViewModel>();

			orderExpenseViewModel.ParentViewModel = viewModel;
			orderExpenseViewModel.Model = expenseItem;
			// Initialization is started but not awaited, so the method can return before the
			// expense rows finish initializing.
			orderExpenseViewModel.Initialize().Forget();
			orderExpenseViewModel.IsEmptyItem = false;

			purchaseOrderExpenses.Add(orderExpenseViewModel);
		}

		return purchaseOrderExpenses;
	}

	protected async Task<List<PurchaseOrderItemViewModel>> InitPurchaseOrderItems(PurchaseOrderViewModel viewModel,
		IList<PurchaseOrderItemShortModel?>? modelItems = null)
	{
		// As with expenses, a null argument uses the model's own OrderItems; Map is later told
		// whether an explicit list was passed.
		var items = modelItems ?? viewModel.Model.OrderItems.ToList();

		var purchaseOrderItems = new List<PurchaseOrderItemViewModel>();

		foreach (var orderItem in items)
		{
			if (orderItem.Item?.Type == ItemType.Group)
			{
				var purchaseOrderGroupItemViewModel =
					DependencyLocatorBase.DependencyContainer.Resolve<PurchaseOrderGroupItemViewModel>();

				purchaseOrderGroupItemViewModel.ParentViewModel = viewModel;
				await purchaseOrderGroupItemViewModel.Initialize();

				// A New order leaves every row editable; for other statuses the rules below depend
				// on CanUpdate and the item's status.
				if (viewModel.PurchaseOrderStatus == PurchaseOrderStatus.New)
				{
					purchaseOrderGroupItemViewModel.CanChangeQty = true;
					purchaseOrderGroupItemViewModel.CanChange = true;
				}
				else
				{
					purchaseOrderGroupItemViewModel.CanChange = false;
					// Group rows outside New never allow general changes; quantity stays editable
					// only while the order can be updated and the row is not Obsolete.
					purchaseOrderGroupItemViewModel.CanChangeQty =
						viewModel.CanUpdate && orderItem.Status != PurchaseOrderItemStatus.Obsolete;
				}

				await purchaseOrderGroupItemViewModel.Map(orderItem, orderItem.Item, modelItems is not null);

				purchaseOrderItems.Add(purchaseOrderGroupItemViewModel);

				// The footer shares the header's Id as its GroupId, and each row keeps a reference
				// to the other; the footer goes into the list right after the header, so sub items
				// are later inserted between them.
				if (orderItem.Item.Type == ItemType.Group)
				{
					var orderItemGroupViewModel =
						DependencyLocatorBase.DependencyContainer.Resolve<PurchaseOrderGroupFooterItemViewModel>();

					orderItemGroupViewModel.ParentViewModel = viewModel;
					await orderItemGroupViewModel.Initialize();
					orderItemGroupViewModel.GroupId = purchaseOrderGroupItemViewModel.Id;
					orderItemGroupViewModel.HeaderItem = purchaseOrderGroupItemViewModel;
					purchaseOrderGroupItemViewModel.FooterItem = orderItemGroupViewModel;
					purchaseOrderItems.Add(orderItemGroupViewModel);

					purchaseOrderGroupItemViewModel.UpdateGroupAmount();
				}
			}
			else if (orderItem.GroupId.HasValue)
			{
				var orderGroupSubItemViewModel =
					DependencyLocatorBase.DependencyContainer.Resolve<PurchaseOrderGroupSubItemViewModel>();

				orderGroupSubItemViewModel.ParentViewModel = viewModel;
				await orderGroupSubItemViewModel.Initialize();

				if (viewModel.PurchaseOrderStatus == PurchaseOrderStatus.New)
				{
					orderGroupSubItemViewModel.CanChangeQty = true;
					orderGroupSubItemViewModel.CanChange = true;
				}
				else
				{
					orderGroupSubItemViewModel.CanChangeQty =
						viewModel.CanUpdate && orderItem.Status != PurchaseOrderItemStatus.Obsolete;
					orderGroupSubItemViewModel.CanChange = viewModel.CanUpdate;
				}

				await orderGroupSubItemViewModel.Map(orderItem, orderItem.Item, modelItems is not null);

				var index = 0;

				// A sub item goes after the last sub item already placed for its group, or else
				// right after its header. Example: list [H(Id 5), F]; the first sub item of group
				// 5 finds no sibling, so the header index is 0 and it is inserted at 1, giving [H,
				// S1, F]; the next finds S1 at 1 and goes to 2, giving [H, S1, S2, F].
				if (purchaseOrderItems
						.LastOrDefault(x => x is PurchaseOrderGroupSubItemViewModel subItem &&
						                    subItem.GroupId == orderItem.GroupId) is
					PurchaseOrderGroupSubItemViewModel lastOrderItem)
				{
					index = purchaseOrderItems.IndexOf(lastOrderItem);
					orderGroupSubItemViewModel.HeaderItem = lastOrderItem.HeaderItem;
				}
				else
				{
					// The header must already be in the list, that is, it must precede its sub
					// items in the input; otherwise First finds no match and throws.
					var groupItemViewModel = purchaseOrderItems.First(x => x is PurchaseOrderGroupItemViewModel
					                                                       && x.Id == orderItem.GroupId) as
						PurchaseOrderGroupItemViewModel;

					index = purchaseOrderItems.IndexOf(groupItemViewModel);

					orderGroupSubItemViewModel.HeaderItem = groupItemViewModel;
				}

				// Registering the sub item with its header and recomputing the header's total
				// keeps the group amount in step with its rows.
				if (orderGroupSubItemViewModel.HeaderItem is not null)
				{
					orderGroupSubItemViewModel.HeaderItem.GroupItems.Add(orderGroupSubItemViewModel);
					orderGroupSubItemViewModel.HeaderItem.UpdateGroupAmount();
				}

				purchaseOrderItems.Insert(++index, orderGroupSubItemViewModel);
			}
			else
			{
				var itemViewModel = DependencyLocatorBase.DependencyContainer.Resolve<PurchaseOrderItemViewModel>();

				itemViewModel.ParentViewModel = viewModel;
				await itemViewModel.Initialize();

				if (viewModel.PurchaseOrderStatus == PurchaseOrderStatus.New)
				{
					itemViewModel.CanChangeQty = true;
					itemViewModel.CanChange = true;
				}
				else
				{
					// Plain rows also lose quantity editing when Cancelled, not only when
					// Obsolete; CanChange keeps whatever value Initialize left.
					itemViewModel.CanChangeQty = viewModel.CanUpdate && orderItem.Status != PurchaseOrderItemStatus.Cancelled &&
					                             orderItem.Status != PurchaseOrderItemStatus.Obsolete;
				}

				await itemViewModel.Map(orderItem, orderItem.Item, modelItems is not null);

				// In view mode, a row that is not Completed has its quantity checked against the
				// amount already received.
				if (viewModel.IsView && itemViewModel.PurchaseOrderItemStatus != PurchaseOrderItemStatus.Completed)
					itemViewModel.ValidateGreaterThanReceivedQty = true;

				purchaseOrderItems.Add(itemViewModel);
			}
		}

		return purchaseOrderItems;
	}

	/// <summary>
	/// Initializes a detail panel of the editor unless it already is; a panel that fails to
	/// initialize is logged and skipped, so the order still loads.
	/// </summary>
	protected async Task TryInitDetail(OMS.ViewModels.Core.Base.BaseViewModel detail)
	{
		// A null panel or one already initialized is skipped, so running this over a whole
		// collection only initializes pending panels.
		if (detail == null || detail.IsInitialized)
			return;

		try
		{
			await detail.Initialize();
		}
		catch (Exception e)
		{
			NLog.LogManager.GetCurrentClassLogger().Error(e, "A detail panel of the purchase order could not be initialized");
		}
	}

	/// <summary>
	/// An async void event handler: once it reaches its first await, the event raiser cannot
	/// observe its exceptions.
	/// </summary>
	protected async void TransactionPanel_Initialized(object sender, EventArgs e)
	{
		if (sender is not TransactionPanelViewModel transactionPanelViewModel)
			return;

		if(transactionPanelViewModel.ParentViewModel is not PurchaseOrderViewModel viewModel)
			return;

		if (viewModel.TransactionPanel == null)
			return;

		// Panel data is refreshed first, then payment terms are loaded before the acknowledgement
		// fields are copied from the order.
		await viewModel.TransactionPanel.RefreshDataAsync(true);
		viewModel.TransactionPanel.OrderInfo.InitOrderPaymentTermSettings(viewModel.Model.OrderPaymentTermSettings);
		await viewModel.InitPaymentTermOrders();

		// Customer hold information is only shown for drop-ship orders.
		if (viewModel.IsDropShip)
			viewModel.TransactionPanel.TransactionTransactionsInfo.CustomerHoldOnInfo = viewModel.Model.CustomerHoldOnInfo;

		viewModel.TransactionPanel.CanUseUserTasks = true;
		viewModel.TransactionPanel.TransactionTransactionsInfo.AcknowledgementInfo.ConfirmationNumber =
			viewModel.VendorPONumber;
		viewModel.TransactionPanel.TransactionTransactionsInfo.AcknowledgementInfo.ExpectedDate =
			viewModel.ExpectedDate?.Date;
		viewModel.TransactionPanel.TransactionTransactionsInfo.AcknowledgementInfo.RequireExpectedDate =
			!viewModel.NotRequireShippingDate;
		viewModel.TransactionPanel.TransactionTransactionsInfo.OrderPaymentTermSettings =
			viewModel.Model.OrderPaymentTermSettings;
	}
}
