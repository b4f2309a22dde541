/*
 * Keeps the bulk payment screen's payment panel in step with the invoice rows, and adds write-off,
 * search and navigation helpers. UpdateTotalWriteOff reads the selected rows, or every row when
 * none is ticked, and derives Total, the invoice, write-off, available and unpaid amounts and the
 * command flags. Its formulas differ for a new payment, a saved payment being viewed and a saved
 * payment being edited. The select-all routines change row selection and payments, then call
 * UpdateTotal, reload transaction documents and raise change notifications, in that order. The two
 * search methods fill bindable collections page by page, and PrepareReceivePaymentTransaction
 * turns one row into the model sent for a payment.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MireDex.Client.ViewModels;
using OMS.Domain.Models;
using OMS.Domain.Models.Filter;
using OMS.Domain.Models.Invoice;
using OMS.Domain.Models.Payment;
using OMS.Remote.Services.ChartOfAccount;
using OMS.Remote.Services.Customer;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services.Payment;
using OMS.Remote.Services.Reports;
using OMS.Shared.Common.Models;
using OMS.View.Core.Controls.Dialog;
using OMS.ViewModels.Core.Payments.Interfaces;
using OMS.ViewModels.Core.Payments.Interfaces.PaymentParts;
using OMS.ViewModels.Deposit.QuickView;
using OMS.ViewModels.Invoice.DetailedPanels;
using OMS.ViewModels.Invoice.QuickView;
using OMS.ViewModels.SaleOrder.QuickView;
using OMS.ViewModels.TransactionPanel;
using OMS.Models.Shared.Base.Filter;
using OMS.Models.Shared.ChartOfAccount;
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.Email;
using OMS.Models.Shared.Filter;
using OMS.Models.Shared.Filter.Payments;
using OMS.Models.Shared.Payment;
using OMS.Models.Shared.Payment.Base;
using OMS.Models.Shared.Payment.Merchant.Enums;
using OMS.Models.Shared.Settings;
using OMS.Models.Shared.Warehouse;
using OMS.Shared.Common.Enums;
using OMS.Utils;
using OMS.Utils.Exceptions;
using OMS.Utils.Extensions;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Base.Interfaces.Order;
using OMS.ViewModels.Core.Invoice;
using System.Linq.Expressions;
using OMS.Remote;
using INameModel = OMS.Shared.Common.Models.INameModel;

namespace OMS.ViewModels.Invoice.BulkPayments;

public partial class InvoiceBulkPaymentsViewModel : SelectableListViewModel<OrderForPaymentDto, OrderForPaymentFilter, InvoiceBulkPaymentsItemViewModel>, ICustomerPaymentBasedViewModel, IEditableWriteOffViewModel, IHandleEscOrder
{
    public void UpdateTotalWriteOff()
    {
        // Nothing can be updated until the transaction panel exists.
        if (TransactionPanel == null)
        {
            return;
        }

        // Despite its name, selected holds every row, and items holds only the ticked ones.
        var selected = Items.Cast<IInvoiceListItemViewModel>().ToList();
        var items = selected.Where(x => x.Selected).ToList();

        // With no row ticked, totals fall back to all rows, e.g. three unticked rows with open
        // balances 100, 50 and 25 give Total 175.
        if (!items.Any())
        {
            items = selected;
        }

        // This branch covers a saved payment that is viewed or really edited, not a simulated
        // edit.
        if (PaymentId.HasValue && !SimulatePaymentEdit)
        {
            Total = items.Sum(x => x.OpenBalance);
            if (TransactionPanel.InvoiceInfo != null)
            {
                TransactionPanel.InvoiceInfo.Total = TransactionPanel.InvoiceInfo.Due = Total;
            }

            PaymentPanel.PaymentViewModel.IsView = !IsEdit;
            if (IsEdit)
            {
                // In edit mode, each row adds payment plus credit, e.g. payment 40 and credit 10
                // give 50; write-off counts only ticked rows that have an amount.
                PaymentPanel.PaymentViewModel.InvoiceAmount = items.Sum(x => (x.Payment ?? 0) + (x.CreditAmount ?? 0));
                // Write Off
                PaymentPanel.PaymentViewModel.WriteOffAmount = items.Where(x => x.Selected && x.WriteOffAmount.HasValue).Sum(x => x.WriteOffAmount!.Value);
            }
            else
            {
                // In view mode, each row adds its total minus its write-off, e.g. total 200 with
                // write-off 20 gives 180.
                PaymentPanel.PaymentViewModel.InvoiceAmount = items.Sum(x => x.TotalAmount - (x.WriteOffAmount ?? 0));
                // Write Off
                PaymentPanel.PaymentViewModel.WriteOffAmount = items.Where(x => x.WriteOffAmount.HasValue).Sum(x => x.WriteOffAmount!.Value);
            }
        }
        else
        {
            // For a new payment, both Total and the invoice info total become the open balance of
            // items.
            Total = TransactionPanel.InvoiceInfo.Total = items.Sum(x => x.OpenBalance);
            // Due uses all rows, ticked or not, whose due date is at least 24 hours before the
            // current time.
            TransactionPanel.InvoiceInfo.Due = selected.Where(x => x.DueDate <= (DateTime.Now - TimeSpan.FromDays(1))).Sum(x => x.OpenBalance);

            PaymentPanel.PaymentViewModel.InvoiceAmount = items.Sum(x => (x.Payment ?? 0) + (x.CreditAmount ?? 0));
            // Write Off
            PaymentPanel.PaymentViewModel.WriteOffAmount = items.Where(x => x.Selected && x.WriteOffAmount.HasValue).Sum(x => x.WriteOffAmount!.Value);
        }

        // With no write-off left, write-off mode is switched off and the command states are
        // refreshed.
        if (PaymentPanel.PaymentViewModel.WriteOffAmount == 0)
        {
            PaymentPanel.PaymentViewModel.WriteOffPayment = false;
            RaiseCanExecuteChanged();
        }
        // The panel shows when there is any row at all or when a saved payment is loaded.
        ShowPaymentsPanel = selected.Count > 0 || PaymentId.HasValue;
        CanWriteOffPayment = items.Count > 0 && CanEditPayment;
        CanUpdatePayment = CanEditPayment;
        // Adding needs write-off rights. It is blocked for deposited or customer-credit payments,
        // and in edit mode when the merchant transaction is approved or in progress or when gift
        // cards or vouchers are attached.
        CanAddPayment = CanWriteOffPayment && (!IsEdit || (MerchantTransactionStatus != MerchantTransactionStatus.Approved && MerchantTransactionStatus != MerchantTransactionStatus.InProgress)) && !IsEditDepositedPayment && !IsCustomerCreditPayment && !(IsEdit && (PaymentPanel.PaymentViewModel.GiftCards.Count > 0 || PaymentPanel.PaymentViewModel.Vouchers.Count > 0));
        // Sums entered payments on rows without validation errors; if that sum is zero, the whole
        // Total is offered as available.
        var totalUnpaidAppliedError = items.Where(x => x.Payment != null && !x.HasErrors).Sum(x => x.Payment!.Value);
        PaymentPanel.PaymentViewModel.AvailableInvoicePayment = totalUnpaidAppliedError != 0 ? totalUnpaidAppliedError : Total;

        // Unpaid amount always uses only the ticked rows, even when items fell back to all rows.
        if (PaymentId != null)
        {
            if (IsEdit)
            {
                // Edit: open balance 100, payment 60 and credit 10 give 30.
                PaymentPanel.PaymentViewModel.UnpaidAmount = selected.Where(x => x.Selected).Sum(x => x.OpenBalance - (x.Payment ?? 0) - (x.CreditAmount ?? 0));
            }
            else
            {
                // View: total 100, payment 60, credit 10 and write-off 5 give 25.
                PaymentPanel.PaymentViewModel.UnpaidAmount = selected.Where(x => x.Selected).Sum(x => x.TotalAmount - (x.Payment ?? 0) - (x.CreditAmount ?? 0) - (x.WriteOffAmount ?? 0));
            }
        }
        else
        {
            // New payment: only credit is subtracted from the open balance, e.g. balance 100 and
            // credit 10 give 90.
            PaymentPanel.PaymentViewModel.UnpaidAmount = selected.Where(x => x.Selected).Sum(x => x.OpenBalance - (x.CreditAmount ?? 0));
        }
        // Missing credits and the tooltip depend on the amounts just set, so they are refreshed
        // afterwards.
        UpdateCreditsMissing();
        RaisePropertyChanged(() => SavePaymentToolTip);

        TransactionPanel.InvoiceInfo?.RaisePropertyChanged(() => TransactionPanel.InvoiceInfo.OpenBalance);
        RaiseCanExecuteChanged();
    }

    /// <summary>
    /// A null model or one without an id is ignored; otherwise the sale order panel opens and the
    /// other two quick views are hidden, so only one shows.
    /// </summary>
    private void ShowSaleOrderQuickView(INameModel model)
    {
        if (model == null || !model.Id.HasValue)
        {
            return;
        }
        SaleOrderQuickViewDetailedPanel.Show(model.Id.Value);
        InvoiceQuickViewDetailedPanel.IsVisiblePanel = false;
        DepositEditViewPanel.IsVisiblePanel = false;
    }

    public long? PaymentId { get; set; }

    /// <summary>
    /// Same panel switching as ShowSaleOrderQuickView, but from a bare id with no null check.
    /// </summary>
    public void ShowSaleOrderQuickViewQuickView(long saleOrderId)
    {
        SaleOrderQuickViewDetailedPanel.Show(saleOrderId);
        InvoiceQuickViewDetailedPanel.IsVisiblePanel = false;
        DepositEditViewPanel.IsVisiblePanel = false;
    }

    public void ShowItemReceiptQuickViewQuickView(long itemReceiptId)
    {
        // The returned task is discarded, so this method returns before the transaction opens.
        _ = _transactionNavigationHelper.OpenTransaction(BusinessObjectType.ItemReceipt, itemReceiptId);
    }

    private async Task<bool> SearchChartOfAccounts(SearchFilterModel filter)
    {
        var models = await _chartOfAccountService.SearchForWriteOff(new NameFilter { Name = filter.Search, Skip = filter.Skip, Take = filter.Take });
        // Skip 0 marks the first page, which replaces earlier results; later pages append.
        if (filter.Skip == 0)
        {
            ChartOfAccounts = new ObservableRangeCollection<ChartOfAccountShortInfoDto>(models);
        }
        else
        {
            ChartOfAccounts.AddRange(models);
        }

        // Always reports success, unlike SearchWarehouses, which reports whether the page had
        // results.
        return true;
    }

    public void UpdateWriteOffChartOfAccountValidate()
    {
        // Safe to call before rows are loaded.
        if (Items == null)
        {
            return;
        }

        foreach (var item in Items)
        {
            item.ValidateWriteOffChartOfAccount();
        }
    }

    /// <summary>
    /// Only rows whose selection differs from value change; newly ticked rows are validated and
    /// given a payment, unticked rows get SetPayment(null, null).
    /// </summary>
    private async Task SetSelectAllAction(bool value)
    {
        foreach (var item in Items)
        {
            if (value != item.Selected)
            {
                item.SetSelection(value);
                if (item.Selected)
                {
                    item.ValidateAmounts();
                    TrySetPayment(item);
                }
                else
                {
                    item.SetPayment(null, null);
                }
            }
        }

        // Totals are updated first, then documents are reloaded and notifications are raised once
        // for the whole batch.
        UpdateTotal();
        await ReloadTransactionDocuments();
        ChildSelectionChanged();
        RaiseCanExecuteChanged();
        RaisePropertiesChanged();
    }

    /// <summary>
    /// Works like SetSelectAllAction(true), but it never unticks a row.
    /// </summary>
    private async Task SelectAllInvoices()
    {
        foreach (var item in Items)
        {
            if (!item.Selected)
            {
                item.SetSelection(true);
                item.ValidateAmounts();
                TrySetPayment(item);
            }
        }

        UpdateTotal();
        await ReloadTransactionDocuments();
        ChildSelectionChanged();
        RaiseCanExecuteChanged();
        RaisePropertiesChanged();
    }

    /// <summary>
    /// After the base notifications, each ticked row is revalidated and refreshed as well.
    /// </summary>
    public override void RaisePropertiesChanged()
    {
        base.RaisePropertiesChanged();
        foreach (var item in Items.Where(x => x.Selected))
        {
            item.Validate();
            item.RaisePropertiesChanged();
        }
    }

    public void WriteOffPaymentChanged()
    {
    }

    private async Task<bool> SearchWarehouses(SearchFilterModel filter)
    {
        // Store-type warehouses are requested with the negation of
        // ShowWarehouseTypeStoreInStoreDropdown.
        var settings = await _companySettingsProvider.Get();
        var models = await _warehouseService.Search(filter.GetNameFilter(), !settings.ShowWarehouseTypeStoreInStoreDropdown);
        
        if (filter.Skip == 0)
        {
            Warehouses = new ObservableRangeCollection<OMS.Models.Shared.Warehouse.WarehouseDto>(models);
        }
        else
        {
            Warehouses.AddRange(models);
        }

        // False when the page came back empty.
        return models.Any();
    }

    private async Task SavePaymentWarehouse()
    {
        // Moves the open payment to the store chosen in the payment panel.
        await _paymentService.SavePaymentWarehouse(new OMS.Models.Shared.Payment.Save.SavePaymentWarehouseContract { Id = PaymentId, WarehouseId = GetWarehouseId() });
    }


    public void ShowJournalDetailedPanel(object param)
    {
        // PaymentId may be null when no payment is saved.
        InvoiceBulkPaymentDetailedPanelViewModel.Show(PaymentId);
    }

    
    private async Task GeneratePaymentLink()
    {
        // Needs a selected customer with an id; Id!.Value throws InvalidOperationException when Id
        // is null.
        var link = await _customerService.CreatePaymentLink(SelectedCustomer.Id!.Value, confirmationEmails: null);
        var dialog = new DialogControl<object>(typeof(UserControls.Dialogs.PaymentLinkDialog));
        await dialog.ShowDialog<string>(link); //Show Link Dialog
    }

    private void UpdateCreditsMissing()
    {
        // Credit on ticked rows minus credit already applied, floored at zero: 80 on rows with 50
        // applied leaves 30, and 50 with 80 applied leaves 0.
        var totalCreditsMissing = Items.Where(x => x.Selected).Sum(x => x.CreditAmount ?? 0) - (PaymentPanel.PaymentViewModel.CreditPaymentsViewModel.AmountApplied ?? 0);
        CreditMethodMissing = PaymentPanel.PaymentViewModel.CreditsMissing = totalCreditsMissing > 0 ? totalCreditsMissing : 0;
        RaisePropertyChanged(() => CreditMethodMissing);
    }

    private bool HasAmountToApply(InvoiceBulkPaymentsItemViewModel x)
    {
        // A ticked row counts if it has a positive payment or credit, or if write-off mode is on
        // and it has any write-off amount, even zero.
        return x.Selected && ((x.Payment ?? 0) > 0 || (x.CreditAmount ?? 0) > 0 || (PaymentPanel.PaymentViewModel.WriteOffPayment && x.WriteOffAmount.HasValue));
    }

    private OMS.Domain.Models.Payment.ReceivePaymentTransactionModel PrepareReceivePaymentTransaction(InvoiceBulkPaymentsItemViewModel model)
    {
        // For customer credit payments, the row payment is sent as credit: payment 30 with no
        // credit gives Amount 30, PaymentAmount 0 and CreditAmount 30. The write-off amount and
        // account are sent only while write-off mode is on.
        var paymentModel = new OMS.Domain.Models.Payment.ReceivePaymentTransactionModel
        {
            Id = model.Id.Value,
            Amount = (model.Payment ?? 0) + (model.CreditAmount ?? 0),
            IsCheck = model.IsCheck,
            PaymentAmount = IsCustomerCreditPayment ? 0 : (model.Payment ?? 0), //In this case only the payment is the aplied Credit
            CreditAmount = IsCustomerCreditPayment ? (model.Payment ?? 0) : (model.CreditAmount ?? 0), //In this case only the payment is the aplied Credit
            Type = model.Type,
            WriteOffAmount = !PaymentPanel.PaymentViewModel.WriteOffPayment ? null : model.WriteOffAmount,
            WriteOffChartOfAccount = !PaymentPanel.PaymentViewModel.WriteOffPayment ? null : model.WriteOffChartOfAccount
        };

        return paymentModel;
    }
}
