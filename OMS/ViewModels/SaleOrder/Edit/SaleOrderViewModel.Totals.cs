/*
 * Recalculates the sale order's totals and keeps the transaction, payment and delivery panels in
 * step with the order lines and expense lines. It also maintains derived flags such as drop-ship,
 * item-discount coverage, select-all and unapplied expenses, and creates group line view models.
 * CalculateTotalAmount is the hub: the calculate manager sums the lines, then subtotal, discount,
 * tax and landed-cost expenses are combined into a grand total that is written to the panels. A
 * changed total triggers the customer hold check and deposit-term rescheduling. Outside updates
 * arriving through OrderUpdatedOutside purge the price cache and reach CalculateTotalAmount
 * through RecalculateTotalBalance.
 */
using MireDex.Client.ViewModels;
using Microsoft.VisualStudio.Threading;
using Nest;
using OMS.Core;
using OMS.Core.Base;
using OMS.Core.Helpers;
using OMS.Domain.Base.Interfaces;
using OMS.Domain.Models;
using OMS.Domain.Models.Schedule.Common.Interfaces;
using OMS.Managers;
using OMS.Managers.Email;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.Hubs;
using OMS.Models.Shared.Item;
using OMS.Models.Shared.Item.SellingItem;
using OMS.Models.Shared.Taxes;
using OMS.Models.Shared.Vendor;
using OMS.Quoting.Models;
using OMS.Shared.Common;
using OMS.Shared.Common.Extensions;
using OMS.Shared.Common.Extensions.SaleOrder;
using OMS.Shared.Common.Helpers;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Core;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Base.Interfaces;
using OMS.ViewModels.Core.Base.Interfaces.Order;
using OMS.ViewModels.Core.Base.Order;
using OMS.ViewModels.Core.Base.Order.OrderItem;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Customer;
using OMS.ViewModels.Item;
using OMS.ViewModels.SaleOrder.Base;
using OMS.ViewModels.SaleOrder.DetailedPanels;
using OMS.ViewModels.SaleOrder.DetailedPanels.PrintConfiguration;
using OMS.ViewModels.SaleOrder.DetailedPanels.PrintConfiguration.Models;
using OMS.ViewModels.SaleOrder.Managers;
using OMS.ViewModels.SaleOrder.Managers.Models;
using OMS.ViewModels.SaleOrder.SaleOrderAdditionalItemInfo.Expenses;
using OMS.ViewModels.TransactionPanel;
using SimpleInjector;
using System.Collections.Concurrent;
using System.Windows;
using MidpointRounding = System.MidpointRounding;
using OMS.Quoting;
using OMS.ViewModels.Core.Payments.Interfaces;
using OMS.Shared.Common.Enums.SaleOrder;
using OMS.Shared.Common.Discount.Interfaces;
using OMS.Shared.Common.Discount.Interfaces.Models;
using OMS.Domain.Models.UnitOfMeasure;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Discount;
using OMS.Managers.Email.Models;
using System.Drawing.Printing;
using OMS.Domain.Models.SaleOrders;
using OMS.Shared.Common.Discount.Interfaces.Models.Order;
using OMS.Shared.Common.Models;
using OMS.Helpers;

namespace OMS.ViewModels.SaleOrder.Edit;

public partial class SaleOrderViewModel : BaseOrderWithCustomDataViewModel<SaleOrderModel, SaleOrderItemModel, SaleOrderItemViewModel>, ICustomerPaymentBasedViewModel, IDiscountableOrderModel, IDiscountableOrder,
    ICanAttachFileViewModel, ISaleOrderViewModel, ICustomerHoldOrder, IContainsMarkerDetailedPanel, ISyncEntityViewModel, IIdModel, ICalculateOrderTotal, IInvoiceDetailedPanelParent, IAddFreightParentViewModel,
    IHandleEscOrder, IAskAndQuickSaveViewModel<SaleOrderModel>
{
    public void CheckItemsHasDiscount()
    {
        // True only when every real line (not empty, not a header, with an item chosen) either
        // ignores discount or has a positive rate; with no such lines All yields true.
        // RaiseCanExecuteChanged then makes commands re-query their state.
        _hasItemDiscount = OrderItems.Where(x => !x.IsEmptyItem && !x.IsHeader && x.SelectedItemShortModel != null)
            .All(x => x.SelectedItemShortModel.IgnoreDiscount || x.DiscountRate is > 0);
        RaiseCanExecuteChanged();
    }

    public void InitIsDropShip(bool value)
    {
        // Writes the backing field instead of the IsDropShip property, then raises the
        // notification directly.
        _isDropShip = value;
        RaisePropertyChanged(() => IsDropShip, false, true);
    }

    public void CheckIsDropShip()
    {
        // With no lines, or only empty placeholder lines, the flag keeps its previous value.
        if (OrderItems == null || OrderItems.Count == 0)
        {
            return;
        }

        var orderItems = OrderItems.Where(x => !x.IsEmptyItem).ToList();

        if (orderItems.Count == 0)
        {
            return;
        }

        // Drop-ship only if every non-empty line is; for example three lines with one not
        // drop-ship give false.
        var isDropShip = orderItems.All(x => x.IsDropShip);

        InitIsDropShip(isDropShip);
    }
    
    public void RecalculateWriteOffForItems()
    {
        
    }
    public void WriteOffPaymentChanged()
    {
        
    }
    public bool ShowInvoiceQuickView(long? invoiceId)
    {
        // The return value tells the caller whether a quick view was actually opened.
        if (!invoiceId.HasValue)
        {
            return false;
        }

        ParentViewModel.ShowInvoiceQuickView(invoiceId.Value);

        return true;
    }
    public void OpenPrintConfiguration()
    {
        var items = MapPrintConfiguration();

        var orderPrintConfigurationInputModel = new OrderPrintConfigurationInputModel
        {
            Items = items,
            TaxRate = TaxRate,
            DiscountRate = DiscountRate,
            TotalPayments = PaymentPanel.PaymentViewModel.TotalPayments
        };

        OrderPrintConfigurationPanelViewModel.Show(orderPrintConfigurationInputModel);
    }

    public void ViewItemPriceHistory(SaleOrderItemViewModel orderItem)
    {
        // Null-conditional access leaves the item, customer and unit ids null when there is no
        // line or nothing selected, rather than throwing.
        var vendorPriceHistoryPanelInputParams = new VendorPriceHistoryPanelInputParams
        {
            ItemId = orderItem?.SelectedItemShortModel?.Id,
            CustomerId = SelectedCustomer?.Id,
            UnitOfMeasureId = orderItem?.SelectedUnitOfMeasure?.Id,
            IsCustomerFlow = true
        };

        PriceHistoryDetailedPanelViewModel.ShowTabMode(vendorPriceHistoryPanelInputParams, false);
    }

    public SaleOrderGroupSubItemViewModel InitOrderGroupSubItem(bool needAdd)
    {
        // New sub-items start as empty placeholder lines; quantity can be changed only while the
        // order is not processed.
        var item = DependencyLocatorBase.DependencyContainer.Resolve<SaleOrderGroupSubItemViewModel>();
        item.ParentViewModel = this;
        item.IsEmptyItem = true;
        // Initialize is started but not awaited, so the code below runs before it finishes.
        item.Initialize().Forget();
        item.CanChangeQty = SalesOrderStatus.IsNotProcessed();
        // With needAdd false, the caller decides where the sub-item goes; UpdateCounts runs either
        // way.
        if (needAdd)
        {
            OrderItems.Add(item);
        }

        UpdateCounts();

        return item;
    }

    public SaleOrderGroupItemViewModel InitOrderGroupItem()
    {
        // Unlike the sub-item, the group item is never added to OrderItems here; the caller must
        // place it.
        var item = DependencyLocatorBase.DependencyContainer.Resolve<SaleOrderGroupItemViewModel>();
        item.ParentViewModel = this;
        item.IsEmptyItem = true;
        item.Initialize().Forget();
        // Any active sort is cleared before the group item is returned.
        if (IsSorted)
            ClearSorting();
        item.CanChangeQty = SalesOrderStatus.IsNotProcessed();
        UpdateCounts();

        return item;
    }
    public void UpdateHasSelected()
    {
        // Empty placeholder lines never count as selected, even when their Selected flag is set.
        HasSelectedItems = OrderItems.Any(x => x.Selected && !x.IsEmptyItem);
    }
    public SaleOrderGroupItemFooterViewModel InitOrderGroupFooterItem()
    {
        var item = DependencyLocatorBase.DependencyContainer.Resolve<SaleOrderGroupItemFooterViewModel>();
        item.ParentViewModel = this;
        item.Initialize().Forget();

        return item;
    }
    public async Task InitDeliveryTotals()
    {
        // Without delivery totals on the transaction panel, nothing is wired up and totals are not
        // recalculated.
        if (TransactionPanel?.DeliveryTotals == null)
        {
            return;
        }

        TransactionPanel.ShowDeliveryTotals = true;
        TransactionPanel.HideDeliveryTotalsOnTransactionPanel = true;
        TransactionPanel.DeliveryTotals.ParentViewModel = TransactionPanel;
        TransactionPanel.AddFreightParentViewModel = this;
        TransactionPanel.DeliveryTotals.ShowTotalCases = ShowNumOfCasesColumn();
        TransactionPanel.DeliveryTotals.ShowTotalPallets = ShowNumOfPalletsColumn();
        // Awaited before CalculateTotalAmount, so the totals are written into an initialized
        // delivery panel.
        await TransactionPanel.DeliveryTotals.Initialize();

        CalculateTotalAmount();
    }
    public virtual void CalculateTotalAmount()
    {
        // While property change is suppressed, or before lines exist, nothing is recomputed and
        // the panels keep their earlier values.
        if (OrderItems == null || SuppressPropertyChange)
        {
            return;
        }

        // Kept so the follow-up work at the end runs only when the total really changes.
        var oldTotal = Total;

        var result = _saleOrderCalculateManager.CalculateData(OrderItems, Expenses, Model?.ExcludedReturnLineIds);
        // Expense lines are grouped by item code, so lines without a selected item share one
        // null-code group; a null Ordered counts as 0.
        var expenses = Expenses.Where(x => !x.IsEmptyItem).GroupBy(x => x.SelectedItem?.Code)
            .Select(x => new SaleOrderExpensesModel
            {
                Code = x.Key,
                Quantity = x.Sum(y => y.Ordered ?? 0),
                Amount = x.Sum(y => y.Amount)
            }).ToList();
        ExpensesTotals = new(expenses);
        RaisePropertyChanged(() => ExpensesTotals, false, true);

        var subTotalAmount = result.SubTotalAmount;
        var taxAmount = result.TaxAmount;
        var totalFreightAmount = result.TotalFreightAmount;
        var landedCostAmount = Expenses?.Where(x => !x.IsEmptyItem).Sum(x => x.Amount);

        // The carrier check runs only when the case count changes, so recalculations at the same
        // count never reassign the carrier.
        if (LastSumNumberOfCases != result.NumOfCases)
        {
            LastSumNumberOfCases = result.NumOfCases;

            CheckLtlCarrier(result.NumOfCases);
        }

        SubTotal = RoundHelper.RoundTotal(subTotalAmount);
        ItemsDiscountAmount = result.DiscountAmount?.RoundTotal();
        // Runs after SubTotal and ItemsDiscountAmount are set and before DiscountAmount is read
        // below.
        RecalculateDiscount();

        // Example: DiscountRate 10, taxable discount, tax 50 gives discount tax 5 and TaxAmount
        // 45; a missing rate or non-taxable discount leaves the full tax.
        var discountTaxAmount = DiscountRate.HasValue && DiscountTaxable ? DiscountRate.Value / 100 * taxAmount : 0m;
        TaxAmount = RoundHelper.RoundTotal(taxAmount - discountTaxAmount);

        // Grand total = SubTotal − DiscountAmount + TaxAmount + landed cost; for example 200 − 20
        // + 45 + 15 = 240. Freight is not added at this step; it is only reported on OrderInfo.
        var grandTotal = SubTotal;

        if (DiscountAmount.HasValue)
        {
            grandTotal -= DiscountAmount.Value;
        }

        grandTotal += TaxAmount;

        if (landedCostAmount.HasValue)
        {
            grandTotal += landedCostAmount.Value;
        }

        if (PaymentPanel?.PaymentViewModel != null && TransactionPanel?.OrderInfo != null)
        {
            // Total, the order info total and the invoice amount are set together, and only when
            // both panels exist.
            Total = TransactionPanel.OrderInfo.Total = PaymentPanel.PaymentViewModel.InvoiceAmount = grandTotal;
            TransactionPanel.OrderInfo.FreightAmount = totalFreightAmount;
            TransactionPanel.OrderInfo.HasFreightItem = HasFreightItem();
            TransactionPanel.OrderInfo.ExpenseAmount = landedCostAmount;
            TransactionPanel.OrderInfo.Due = PaymentPanel.PaymentViewModel.AmountDue;
        }

        Model.TotalWeight = RoundHelper.RoundWeight(result.TotalWeight);

        if (TransactionPanel?.DeliveryTotals != null)
        {
            TransactionPanel.DeliveryTotals.TotalQty = result.Qty;
            TransactionPanel.DeliveryTotals.TotalSku = result.TotalSku;
            TransactionPanel.DeliveryTotals.TotalAmount = Total;
            TransactionPanel.DeliveryTotals.TotalWeight = TotalWeight;
            TransactionPanel.DeliveryTotals.TotalCases = result.NumOfCases;
            // A null pallet count is shown as 0.
            TransactionPanel.DeliveryTotals.TotalPallets = result.TotalPallets ?? 0;
        }
        
        RecalculatePaymentsOnPaymentTab();

        CheckExpensesIsNotFullyApplied();

        // Compares the old Total with the new grand total; only a real change re-checks the
        // customer hold, fire-and-forget, and reschedules the deposit term.
        if (!oldTotal.Equals(grandTotal) && !SuppressPropertyChange)
        {
            _saleOrderHoldOnManager.GetCustomerHoldOn(false).Forget();

            ScheduleDepositTermRecalculation();
        }

        CalculateSubtotalAmount();
        RefreshContractLockDifference();
        RaisePropertyChanged(() => CurrencyTotal, false, true);
        RaisePropertyChanged(() => AmountDue, false, true);
        RaisePropertyChanged(() => AmountDueIsValid, false, true);

        if (SplitShipping)
        {
            // The split-shipping balance panel is refreshed only when split shipping is on.
            SaleOrderSplitShippingBalancePanel.RefreshData();
        }

        UpdateCounts();
    }

    public void UpdateTaxItem(TaxItemDto taxItem)
    {
        TaxItem = taxItem;
    }

    public void CheckExpensesIsNotFullyApplied()
    {
        // Does nothing while expenses are not in use or not loaded.
        if (!(UseExpenses && Expenses != null))
        {
            return;
        }

        // An empty expense list clears a set flag and stops here.
        if (Expenses.Count == 0 && ExpensesIsNotFullyApplied)
        {
            ExpensesIsNotFullyApplied = false;

            return;
        }

        // Flags the order when any active expense (not empty, not canceled) has not had its landed
        // cost fully applied.
        ExpensesIsNotFullyApplied = Expenses.Count(x => !x.IsEmptyItem && x.Status != SaleOrderItemStatus.Canceled && !x.LandedCostIsFullyApplied) > 0;
    }

    /// <summary>
    /// Отобразить сумму внесенных платежей
    /// </summary>
    public void UpdatePaymentTermTransactionInfo()
    {
        var relatedPaymentTermOrders = RelatedPaymentTermOrders?.OfType<IOrderPaymentTermViewModel>().ToList();
        var orderTotal = Total;
        var orderAlreadyPaid = PaymentPanel?.PaymentViewModel?.TotalApplied ?? 0;
        // The payment panel is passed as the payment term settings, alongside the settings held on
        // the order info.
        var orderPaymentTermSettings = PaymentPanel;
        PaymentTermInfo = OrderPaymentTermHelper.CalculateSaleOrderInfo(relatedPaymentTermOrders, orderTotal, orderAlreadyPaid, orderPaymentTermSettings, TransactionPanel?.OrderInfo?.OrderPaymentTermSettings);
        TransactionPanel?.RaisePropertyChanged(() => TransactionPanel.ShowOrderPaymentTermsTotals, false, true);
        RaisePropertyChanged(() => AmountDue, false, true);
        RaisePropertyChanged(() => AmountDueIsValid, false, true);
    }

    public void SelectionChanged()
    {
        // Group sub-items and footers are skipped, so select-all reflects only main lines; with no
        // lines it is false.
        var items = OrderItems.Where(x => !x.IsEmptyItem && x is not SaleOrderGroupSubItemViewModel && x is not SaleOrderGroupItemFooterViewModel).ToList();
        _selectedAll = items.Any() && items.All(x => x.Selected);

        RaisePropertyChanged(() => SelectedAll, false, true);

        if (ItemAdditionInfo.IsVisiblePanel)
        {
            // The item detail panel is refreshed only while visible, and without awaiting.
            ShowItemDetailPanel().Forget();
        }
    }
    
    public void SelectionChangedExpenses()
    {
        var items = Expenses.Where(x => !x.IsEmptyItem).ToList();
        _selectedAllExpenses = items.Any() && items.All(x => x.Selected);

        RaisePropertyChanged(() => SelectedAllExpenses, false, true);
    }

    public async Task Refresh(long? saleOrderId)
    {
        // Notifications for other orders are ignored.
        if (saleOrderId != Id)
        {
            return;
        }

        await RefreshAsync();
    }

    public async Task OrderUpdatedOutside(UpdateOrderHubModel model)
    {
        // The customer is replaced only when the order has no real lines yet, so an order with
        // lines keeps its customer.
        var updateCustomer = model.CustomerId != CustomerId && !OrderItems.Any(x => !x.IsEmptyItem);
        var updateBalance = !Total.Equals(model.Total);

        if (updateCustomer)
        {
            await RefreshCustomerAsync(new GetCustomerModel(model.CustomerId)
            {
                SelectNew = true
            });
        }

        if (updateBalance)
        {
           // Tells the user with an info note, not a warning, that the order was recalculated.
           ShowTooltipForTotal(false, Resources.Dictionary.SaleOrder_AutomaticallyRecalculated);

            // The price cache is purged before the totals are recalculated.
            await _saleOrderPriceCacheManager.Purge();
            await RecalculateTotalBalance();
        }
    }
    public bool IsCanSave(BaseChildControl window)
    {
        // Public wrapper that exposes CanSave for the given window.
        return CanSave(window);
    }
    
    /// <summary>
    /// Проверка наличия распределения
    /// </summary>
    /// <param name="toActionsManger">true - вызов из меню действий</param>
    public bool CheckAllocationInfo(bool toActionsManger, SaleOrderItemViewModel selectedItem = null)
    {
        // Delegates to the utils manager; selectedItem narrows the check when given.
        return _saleOrderUtilsManager.CheckAllocationInfo(toActionsManger, false, selectedItem);
    }

    /// <summary>
    /// Backing field for the lazily created cache below.
    /// </summary>
    private SaleOrderPriceCacheManager _saleOrderPriceCacheManagerInstance;

    /// <summary>
    /// The prices the order's lines hold from their last item load.
    /// </summary>
    private SaleOrderPriceCacheManager _saleOrderPriceCacheManager => _saleOrderPriceCacheManagerInstance ??= new SaleOrderPriceCacheManager(this);

    /// <summary>
    /// With the company's automatic LTL choice on, an order whose cases reach the set count
    /// gets the company's LTL carrier.
    /// </summary>
    private void CheckLtlCarrier(decimal numOfCases)
    {
        // Skipped when automatic LTL selection is off, no case threshold is set, or no LTL carrier
        // exists.
        if (!AutoSelectLtlCarrier || NumCasesToSelectLtlCarrier == null || LTLCarrier == null)
        {
            return;
        }

        // Example: threshold 20 and 25 cases select the LTL carrier; comparing ids avoids
        // reassigning the same carrier. Falling below the threshold never reverts the carrier.
        if (numOfCases >= NumCasesToSelectLtlCarrier.Value && SelectedCarrier?.Id != LTLCarrier.Id)
        {
            SelectedCarrier = LTLCarrier;
        }
    }

    /// <summary>
    /// Reloads the customer named by request and, with SelectNew, puts it on the order.
    /// </summary>
    private async Task RefreshCustomerAsync(GetCustomerModel request)
    {
        // A null request or id is ignored.
        if (request?.Id == null)
        {
            return;
        }

        // The customer is loaded even without SelectNew; it is then only applied when SelectNew is
        // set.
        var customer = await _customerService.LoadById(request.Id.Value);

        if (request.SelectNew)
        {
            await SetCustomer(customer);
        }
    }

    /// <summary>
    /// Tells the user about the order total: a warning when isWarning is set, else a note.
    /// </summary>
    private void ShowTooltipForTotal(bool isWarning, string message)
    {
        // Choosing between warning and info is the only difference between the two paths.
        if (isWarning)
        {
            _sendNotificationManager.Warning(message);
        }
        else
        {
            _sendNotificationManager.Info(message);
        }
    }

    /// <summary>
    /// Recalculates the order's totals, and with them its balance, from its lines.
    /// </summary>
    private Task RecalculateTotalBalance()
    {
        // Runs synchronously; the completed task only lets callers await it like the other async
        // steps.
        CalculateTotalAmount();
        return Task.CompletedTask;
    }
}
