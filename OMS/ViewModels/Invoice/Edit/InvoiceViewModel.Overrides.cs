/*
 * Creates and configures the invoice editor's row view models (items, expenses, group headers,
 * group sub-items, footers), and handles closing and teardown of the editor and its child panels.
 * Every row is resolved from the dependency container, linked back to this view model as its
 * parent and marked as an empty placeholder before it is initialized. CloseMdi runs CloseOrder
 * first and calls DestroyInternal only if the close went ahead. Other members keep selection
 * state, price levels, the customer PO requirement, info-panel validation and the
 * deposit/payment-term split in step with the invoice.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using System.Windows;
using Microsoft.VisualStudio.Threading;
using OMS.Domain.Models.Invoice;
using OMS.Models.Shared.Taxes;
using OMS.Shared.Common.Discount.Data.Models;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Invoice;
using OMS.View.Core;
using OMS.View.Core.Models;
using OMS.ViewModels.Core.Base.Interfaces;
using OMS.ViewModels.Core.Base.Interfaces.Order;
using OMS.ViewModels.Core.Base.Order;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Payments.Interfaces;
using OMS.ViewModels.Core.Validation;

namespace OMS.ViewModels.Invoice.Edit;

public partial class InvoiceViewModel : BaseOrderWithCustomDataViewModel<InvoiceModel, InvoiceItemModel, InvoiceItemViewModel>, ICustomerPaymentBasedViewModel,
    IInvoiceDetailedPanelParent, IHandleEscOrder, IAskAndQuickSaveViewModel<InvoiceModel>, ICalculateOrderTotal
{
    /// <summary>
    /// Builds an empty item row but does not add it to OrderItems. Return invoices lock item and
    /// quantity editing whatever CanModify says; other types follow CanModify. The parent and edit
    /// flags are set before Initialize is awaited.
    /// </summary>
    public async Task<InvoiceItemViewModel> AddNewEmptyItem()
    {
        var vm = DependencyLocatorBase.DependencyContainer.Resolve<InvoiceItemViewModel>();
        vm.ParentViewModel = this;
        vm.IsEmptyItem = true;

        if (Type == InvoiceType.Return)
        {
            vm.CanChangeItem = false;
            vm.CanChangeQty = false;
        }
        else
        {
            vm.CanChangeItem = CanModify;
            vm.CanChangeQty = CanModify;
        }

        await vm.Initialize();
        return vm;
    }

    /// <summary>
    /// Same pattern as AddNewEmptyItem, but for expense rows. On returns, item and quantity editing
    /// stay locked.
    /// </summary>
    public async Task<InvoiceExpenseItemViewModel> AddNewEmptyExpense()
    {
        var vm = DependencyLocatorBase.DependencyContainer.Resolve<InvoiceExpenseItemViewModel>();
        vm.ParentViewModel = this;
        vm.IsEmptyItem = true;

        if (Type == InvoiceType.Return)
        {
            vm.CanChangeItem = false;
            vm.CanChangeQty = false;
        }
        else
        {
            vm.CanChangeItem = CanModify;
            vm.CanChangeQty = CanModify;
        }

        await vm.Initialize();
        return vm;
    }

    /// <summary>
    /// Builds a group header row without adding it to the list. If the grid is sorted, sorting is
    /// cleared after the row is initialized.
    /// </summary>
    public async Task<InvoiceGroupItemViewModel> InitGroupItem()
    {
        var vm = DependencyLocatorBase.DependencyContainer.Resolve<InvoiceGroupItemViewModel>();
        vm.ParentViewModel = this;
        vm.IsEmptyItem = true;

        await vm.Initialize();

        if (IsSorted)
        {
            ClearSorting();
        }

        return vm;
    }

    public void SelectionChanged()
    {
        // Counts only real rows, leaving out empty placeholders, group sub-items and footers.
        // All() on an empty sequence returns true, so with no real rows SelectedAll becomes true.
        // The backing field is written directly, bypassing the SelectedAll setter, and then a
        // notification is raised.
        _selectedAll = OrderItems.Where(x => !x.IsEmptyItem && x is not InvoiceGroupSubItemViewModel and not InvoiceGroupFooterItemViewModel).All(x => x.Selected);
        RaisePropertyChanged(() => SelectedAll, false);
    }

    /// <summary>
    /// Unlike item and expense rows, sub-item rows get no CanChangeItem or CanChangeQty setting and
    /// are not added to OrderItems.
    /// </summary>
    public async Task<InvoiceGroupSubItemViewModel> InitGroupSubItem()
    {
        var vm = DependencyLocatorBase.DependencyContainer.Resolve<InvoiceGroupSubItemViewModel>();
        vm.ParentViewModel = this;
        vm.IsEmptyItem = true;

        await vm.Initialize();
        return vm;
    }

    /// <summary>
    /// Footer rows follow the same pattern as sub-item rows: parent set, flagged empty,
    /// initialized, returned unadded.
    /// </summary>
    public async Task<InvoiceGroupFooterItemViewModel> InitGroupFooterItem()
    {
        var vm = DependencyLocatorBase.DependencyContainer.Resolve<InvoiceGroupFooterItemViewModel>();
        vm.ParentViewModel = this;
        vm.IsEmptyItem = true;

        await vm.Initialize();
        return vm;
    }

    /// <summary>
    /// Invoices always apply credit-card overpayment validation.
    /// </summary>
    public bool SkipCreditCardOverpaymentValidation => false;

    /// <summary>
    /// Not used in Invoice
    /// </summary>
    public void RecalculateWriteOffForItems()
    {
    }

    /// <summary>
    /// Not used in Invoice
    /// </summary>
    public void WriteOffPaymentChanged()
    {
    }

    /// <summary>
    /// Spreads a price level chosen on one row to the other selected rows. currentItem is excluded,
    /// and nothing happens when no other row is selected or the user does not answer Yes. Example:
    /// with three selected rows including currentItem, a Yes updates two rows.
    /// </summary>
    public async Task SetPriceLevel(PriceLevelType priceLevelType, InvoiceItemViewModel currentItem)
    {
        var selectedRows = OrderItems.Where(x => x.Selected && !x.Equals(currentItem)).ToList();
        if (selectedRows.Count <= 0)
        {
            return;
        }

        var result = _messageDialog.Show(Resources.Dictionary.m_doYouWantToChangePriceLevelForAllSelectedItems, MessageType.Question, MessageBoxButton.YesNo);
        if (result != MessageBoxResult.Yes)
        {
            return;
        }

        foreach (var item in selectedRows)
        {
            // The rate is null when a row has no PriceLevelRates or none matches the type. That
            // null is still passed to SetPriceLevelRate.
            var rate = item.PriceLevelRates?.FirstOrDefault(x => x.PriceLevelType == priceLevelType);
            item.SetPriceLevelRate(rate);
        }

        // The transaction panel is refreshed once, after all rows are updated.
        if (TransactionPanel != null)
        {
            await TransactionPanel.RefreshData(false);
        }
    }

    public void ValidateTaxItem()
    {
        Validate(() => TaxItem);
    }

    /// <summary>
    /// Passes handleEscape = false, so an open attachments panel does not block closing.
    /// DestroyInternal and OnWindowClosing run only when CloseOrder returns true.
    /// </summary>
    protected override async Task<bool> CloseMdi(IBaseChildControl window)
    {
        if (!await CloseOrder(window, false))
        {
            return false;
        }

        DestroyInternal();

        OnWindowClosing();

        return true;
    }

    /// <summary>
    /// Returns false when the window should stay open. POS sales close at once with no checks.
    /// Other types close without saving when the invoice is untouched: all rows empty (true for an
    /// empty list), no customer, and HasNewPayments exactly false. A missing payment panel gives
    /// null, not false, so that fast path is skipped.
    /// </summary>
    public async Task<bool> CloseOrder(IBaseChildControl window, bool handleEscape = true)
    {
        if (Model.Type != InvoiceType.POSSale)
        {
            if (OrderItems.All(x => x.IsEmptyItem)
                && SelectedCustomer == null
                && this.PaymentPanel?.PaymentViewModel?.HasNewPayments == false)
            {
                NavigationManager.CloseWindow(window, new CloseParameter { IsCancel = true });
                return true;
            }
            // Pressing Escape with the attachments panel open only hides the panel and keeps the
            // window.
            if (handleEscape && EscapeHandle())
                return false;
            // A false result from CheckChangedAndQuickSave cancels the close.
            if (!await CheckChangedAndQuickSave())
                return false;
        }
        NavigationManager.CloseWindow(window, new CloseParameter { IsCancel = true });
        return true;
    }

    /// <summary>
    /// Returns true only when it used the key press to hide a visible attachments panel.
    /// </summary>
    public bool EscapeHandle()
    {
        if (AttachFilesList.IsVisiblePanel == false)
        {
            return false;
        }

        AttachFilesList.IsVisiblePanel = false;
        return true;
    }

    /// <summary>
    /// Validates the four info-panel properties by reflection on the runtime type. Because
    /// &amp;&amp; short-circuits, the properties after the first failure are not validated in this
    /// call.
    /// </summary>
    public void ValidateInfoPanel()
    {
        var invoiceType = GetType();
        IsValidInfoPanel
            = ValidationManager.Validate(invoiceType.GetProperty(nameof(Warehouse)), this) == ValidationResult.Successful
              && ValidationManager.Validate(invoiceType.GetProperty(nameof(PaymentTerm)), this) == ValidationResult.Successful
              && ValidationManager.Validate(invoiceType.GetProperty(nameof(AllocationWarehouse)), this) == ValidationResult.Successful
              && ValidationManager.Validate(invoiceType.GetProperty(nameof(SalesRepresentative)), this) == ValidationResult.Successful;
    }

    /// <summary>
    /// Unlike SetCustomerPoRequirement, this also revalidates CustomerPO so the new requirement
    /// shows at once.
    /// </summary>
    public void UpdateCustomerPoRequirement(bool? customerRequiresCustomerPo)
    {
        SetCustomerPoRequirement(customerRequiresCustomerPo);
        Validate(() => CustomerPO);
    }

    public void SetCustomerPoRequirement(bool? customerRequiresCustomerPo)
    {
        _customerRequiresCustomerPo = customerRequiresCustomerPo;
        RaisePropertyChanged(() => CustomerPoRequiredByCustomer, false);
    }

    /// <summary>
    /// A PO made only of whitespace counts as not entered.
    /// </summary>
    private bool IsCustomerPoEntered()
    {
        return !string.IsNullOrWhiteSpace(CustomerPO);
    }

    /// <summary>
    /// Does nothing until both the invoice payment-term settings and the transaction panel's term
    /// items exist.
    /// </summary>
    public void UpdatePaymentTermTransactionInfo()
    {
        if (InvoicePaymentTermSettings is null)
        {
            return;
        }

        if (TransactionPanel?.OrderInfo?.OrderPaymentTermSettings?.Items is null)
        {
            return;
        }

        // The deposit is recalculated only for a positive DepositPercent. Otherwise the existing
        // DepositAmount is kept.
        if (DepositPercent > 0)
        {
            var deposit
                = _discountManager.ApplyDiscount(
                    new ApplyDiscountModel
                    {
                        Rate = DepositPercent,
                        OriginalAmount = Total,
                    });

            // A null discount amount is stored as a zero deposit.
            DepositAmount = deposit.DiscountAmount ?? 0;
            RaisePropertyChanged(() => DepositDue, false);
        }

        // Only the first deposit item and the first non-deposit item are updated. Both must exist,
        // or the method returns before writing either.
        var depositItem = TransactionPanel.OrderInfo.OrderPaymentTermSettings.Items.FirstOrDefault(x => x.IsDeposit);
        var invoicePaymentTermItem = TransactionPanel.OrderInfo.OrderPaymentTermSettings.Items.FirstOrDefault(x => !x.IsDeposit);

        if (depositItem is null || invoicePaymentTermItem is null)
        {
            return;
        }

        depositItem.Amount = DepositAmount ?? 0;
        depositItem.DepositDue = DepositDue;
        depositItem.PaidAmount = DepositPaidAmount;
        depositItem.LastPaidDate = LastDepositDate;

        // The non-deposit term gets the rest of the total. Example: Total 500 with a deposit of
        // 100 gives 400.
        invoicePaymentTermItem.Amount = Total - depositItem.Amount;
    }

    #region Implements BaseEditViewModel

    /// <summary>
    /// Initialize is started but not awaited, so the returned row may still be initializing. Edit
    /// flags are not set here. With needAdd false the row is returned without being added to
    /// OrderItems.
    /// </summary>
    protected override InvoiceItemViewModel AddNewEmptyOrderItemInternal(bool needAdd)
    {
        var vm = DependencyLocatorBase.DependencyContainer.Resolve<InvoiceItemViewModel>();
        vm.ParentViewModel = this;
        vm.IsEmptyItem = true;
        vm.Initialize().Forget();

        if (needAdd)
        {
            OrderItems.Add(vm);
        }

        return vm;
    }

    /// <summary>
    /// Recalculates the invoice total through UpdateTotal.
    /// </summary>
    public void CalculateTotalAmount()
    {
        UpdateTotal();
    }

    #endregion

    public void UpdateTaxItem(TaxItemDto taxItem)
    {
        TaxItem = taxItem;
    }

    #region Overrides

    /// <summary>
    /// Appends the given rows as they are, with no parent assignment or initialization.
    /// </summary>
    protected override void AddNewEmptyOrderItemInternal(IList<InvoiceItemViewModel> list)
    {
        OrderItems.AddRange(list);
    }

    /// <summary>
    /// Reads the record id, the return flag and an optional prefilled model from the view
    /// parameters under the keys Id, ForReturn and InputModel.
    /// </summary>
    protected override void InitViewParamsInternal()
    {
        Id = ViewParams.Get<long?>("Id");
        NeedOpenReturn = ViewParams.Get<bool>("ForReturn");
        InputModel = ViewParams.Get<InvoiceModel>("InputModel");
    }

    protected override void OnInitialized()
    {
        base.OnInitialized();

        // The discount reorganization runs after a 500 ms delay and is not awaited.
        if (NeedReorganizeDiscount)
        {
            DelayedCall(ReOrganizeDiscount, 500).Forget();
        }
    }

    /// <summary>
    /// Hooks payment totals, landed-cost saves and validation group state before the base
    /// subscriptions. The landed-cost and validation handlers are removed again in DestroyInternal.
    /// </summary>
    protected override void AttachEvents()
    {
        PaymentPanel.PaymentViewModel.TotalChanged.Add(TotalChanged);
        OrderLandedCostLinkedDetailedPanelViewModel.Saved.Add(OrderLandedCostLinkedDetailedPanelViewModel_Saved);
        ValidationManager.GroupHasErrorsStateChanged.Add(GroupValidationStateChanged);
        base.AttachEvents();
    }

    protected override bool SetProperty(Expression<Func<object>> firstExpression, Expression<Func<object>> secondExpression, object obj,
        object value, bool skipPropertyRaise = false, bool skipCanExecuteRaise = false)
    {
        var result = base.SetProperty(firstExpression, secondExpression, obj, value, skipPropertyRaise, skipCanExecuteRaise);
        // Changed is set only when the base call reported a change and SuppressPropertyChange
        // is off.
        if (!SuppressPropertyChange && result)
        {
            Changed = true;
        }
        return result;
    }

    /// <summary>
    /// Runs base teardown first, then for each child panel removes this view model's handlers
    /// before calling Destroy. Each panel reference is then set to null, so a second call skips
    /// those panels.
    /// </summary>
    protected override void DestroyInternal()
    {
        base.DestroyInternal();
        TagAttention?.Destroy();
        if (UserTasks != null)
        {
            UserTasks.PropertyChanged -= OnUserTasksPropertyChanged;
            UserTasks.Destroy();
        }

        if (PaymentPanel != null)
        {
            // The charge-approval handler is removed before the payment panel is destroyed.
            PaymentPanel.PaymentViewModel.ChargePaymentApproved.Remove(OnChargePaymentApproved);
            PaymentPanel.Destroy();
            PaymentPanel = null;
        }
        if (TransactionPanel != null)
        {
            TransactionPanel.Destroy();
            TransactionPanel = null;
        }
        if (AttachFilesList != null)
        {
            AttachFilesList?.Destroy();
            AttachFilesList = null;
        }
        if (OrderCurrencyViewModel != null)
        {
            OrderCurrencyViewModel.Destroy();
            OrderCurrencyViewModel = null;
        }
        if (InvoiceActionsManagerPanelViewModel != null)
        {
            InvoiceActionsManagerPanelViewModel.Saved.Remove(InvoiceActionsManagerPanelViewModel_Saved);
            InvoiceActionsManagerPanelViewModel.Destroy();
            InvoiceActionsManagerPanelViewModel = null;
        }
        if (TrackingInfoPanel is not null)
        {
            TrackingInfoPanel.Destroy();
            TrackingInfoPanel = null;
        }

        if (CustomerQuickViewDetailedPanel is not null)
        {
            CustomerQuickViewDetailedPanel.Destroy();
            CustomerQuickViewDetailedPanel = null;
        }
        
        if (ItemQuickViewDetailedPanel is not null)
        {
            ItemQuickViewDetailedPanel.Destroy();
            ItemQuickViewDetailedPanel = null;
        }

        if (InvoiceQuickViewPanel is not null)
        {
            InvoiceQuickViewPanel.Destroy();
            InvoiceQuickViewPanel = null;
        }
        if (FreightPanel is not null)
        {
            FreightPanel.Destroy();
            FreightPanel = null;
        }
        if (PriceHistoryDetailedPanelViewModel is not null)
        {
            PriceHistoryDetailedPanelViewModel.Destroy();
            PriceHistoryDetailedPanelViewModel = null;
        }

        if (OrderLandedCostLinkedDetailedPanelViewModel is not null)
        {
            OrderLandedCostLinkedDetailedPanelViewModel.Saved.Remove(OrderLandedCostLinkedDetailedPanelViewModel_Saved);
            OrderLandedCostLinkedDetailedPanelViewModel.Destroy();
            OrderLandedCostLinkedDetailedPanelViewModel = null;
        }
        if (InvoiceCost != null)
        {
            InvoiceCost.Destroy();
            InvoiceCost = null;
        }


        // The column selectors and the validation group subscription are released last, after all
        // panels.
        ColumnSelector?.Destroy();
        ExpensesColumnSelector.Destroy();
        ValidationManager?.GroupHasErrorsStateChanged.Remove(GroupValidationStateChanged);
    }

    #endregion
}
