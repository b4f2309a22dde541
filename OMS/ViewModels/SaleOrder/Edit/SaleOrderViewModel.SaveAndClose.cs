/*
 * Handlers and predicates for the sale order editor. A value-change handler marks the order as
 * edited and refreshes the currency displays. Small predicates match a status, an e-commerce
 * channel or a selected expense against the current order. Commands open the selected line's item,
 * or save the order and then close the window.
 */
using System;
using System.Threading.Tasks;
using OMS.Domain.Base.Interfaces;
using OMS.Domain.Enums.SaleOrder;
using OMS.Domain.Models.SaleOrders;
using OMS.Domain.Models.Schedule.Common.Interfaces;
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Discount.Interfaces.Models.Order;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.SaleOrder;
using OMS.Shared.Common.Models;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Core.Base.Interfaces;
using OMS.ViewModels.Core.Base.Order;
using OMS.ViewModels.Core.Payments.Interfaces;
using OMS.ViewModels.SaleOrder.Base;
using OMS.ViewModels.SaleOrder.SaleOrderAdditionalItemInfo.Expenses;


namespace OMS.ViewModels.SaleOrder.Edit;

public partial class SaleOrderViewModel :
		BaseOrderWithCustomDataViewModel<SaleOrderModel, SaleOrderItemModel, SaleOrderItemViewModel>,
		ICustomerPaymentBasedViewModel,
		IDiscountableOrderModel,
		ICanAttachFileViewModel,
		ISaleOrderViewModel,
		ICustomerHoldOrder,
		IContainsMarkerDetailedPanel,
		ISyncEntityViewModel,
		IIdModel
{
	/// <summary>
	/// Any order value change marks the order dirty and refreshes the Model, Currency and
	/// CurrencyTotal bindings.
	/// </summary>
	void OnOrderValueChanged(object s, EventArgs e)
	{
		IsChanged = true;
		RaisePropertyChanged(() => Model);
		RaisePropertyChanged(() => Currency);
		RaisePropertyChanged(() => CurrencyTotal);
	}

	bool IsCurrentSalesOrderStatus(SaleOrderStatus x) =>
		x == SalesOrderStatus;

	bool IsOrderECommerceChannel(NameDto x) =>
		x.Id == Model.ECommerceChannelId;

	/// <summary>
	/// True only for a selected expense on an order that already has an Id, so expenses on unsaved
	/// orders never qualify.
	/// </summary>
	bool IsSelectedExpenseOfSavedOrder(SaleOrderItemExpenseItemViewModel x)
	{
		if (x.Selected)
			return Model.Id.HasValue;
		return false;
	}

	void OpenSelectedItem(BaseChildControl x)
	{
		// The null-conditional chain gives no Id when no line or no item is selected, and then
		// nothing opens.
		var itemId = SelectedOrderItem?.SelectedItemShortModel?.Id;
		if (!itemId.HasValue)
			return;
		_transactionNavigationHelper.OpenTransaction(BusinessObjectType.Item
			, itemId);
	}

	async Task<bool> SaveAndCloseAsync(BaseChildControl irrelevant)
	{
		// The window closes only if the save reports success, yet the method returns true either
		// way.
		if (await _saleOrderSaveManager.Save(null, SaveSaleOrderNextAction.None, true))
			OnWindowClosing();
		return true;
	}
}
