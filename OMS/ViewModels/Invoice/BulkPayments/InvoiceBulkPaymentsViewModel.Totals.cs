/*
 * Holds the bindable flags, lookup lists and totals for a bulk invoice payment screen, and keeps
 * the selected invoice rows and the payment panel in step. UpdateTotal works from the rows, using
 * the selected ones or all rows when none are selected. It fills Total and the transaction panel's
 * invoice info, then pushes invoice amount, write-off, available payment and unpaid amount into
 * PaymentPanel.PaymentViewModel and derives the permission flags. Which formulas apply depends on
 * PaymentId, SimulatePaymentEdit and IsEdit. TrySetPayment hands a selected row the part of the
 * entered money not yet given to any row. Both methods end by raising SavePaymentToolTip, whose
 * getter recomputes the missing payment and writes it back to PayMethodMissing and the panel.
 */
using DevExpress.Mvvm;
using MireDex.Client;
using MireDex.Client.Extensions;
using MireDex.Client.Utils;
using Microsoft.VisualStudio.Threading;
using OMS.Core;
using OMS.Domain.Models;
using OMS.Extensions;
using OMS.Managers.Core;
using OMS.Measurements;
using OMS.Models.Shared;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.ChartOfAccount;
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.Filter.Customer;
using OMS.Models.Shared.Filter.Payments;
using OMS.Models.Shared.Payment;
using OMS.Models.Shared.Payment.Merchant;
using OMS.Models.Shared.Payment.Merchant.Enums;
using OMS.Models.Shared.Warehouse;
using OMS.Remote;
using OMS.Resources;
using OMS.Utils;
using OMS.ViewModels.Core;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Base.Interfaces.Order;
using OMS.ViewModels.Core.Invoice;
using OMS.ViewModels.Core.Payments;
using OMS.ViewModels.Core.Payments.Interfaces;
using OMS.ViewModels.Core.Payments.Interfaces.PaymentParts;
using OMS.ViewModels.TransactionPanel;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Timers;
using System.Windows;

namespace OMS.ViewModels.Invoice.BulkPayments
{
    public partial class InvoiceBulkPaymentsViewModel : SelectableListViewModel<OrderForPaymentDto, OrderForPaymentFilter, InvoiceBulkPaymentsItemViewModel>, ICustomerPaymentBasedViewModel, IPaymentBasedViewModel, IBulkPaymentBasedViewModel, IInvoiceListViewModel, IHandleEscOrder
    {
        #region Properties

        /// <inheritdoc/>
        public bool ExcludeDraftSaleOrders
        {
            get => _excludeDraftSaleOrders;
            set => SetProperty(() => ExcludeDraftSaleOrders, ref _excludeDraftSaleOrders, value);
        }

        public bool OnlyWithSuggested
        {
            get => _onlyWithSuggested;
            set => SetProperty(() => OnlyWithSuggested, ref _onlyWithSuggested, value);
        }

        public bool IsEdit
        {
            get => _isEdit;
            set => SetProperty(() => IsEdit, ref _isEdit, value);
        }

        /// <inheritdoc/>
        public bool IsOpenPayment => PaymentId.HasValue;

        /// <inheritdoc/>
        public bool CanSaveWarehouse => IsOpenPayment && !IsEdit;

        /// <inheritdoc/>
        public bool CanViewAmountDue => !PaymentId.HasValue || SimulatePaymentEdit || IsEdit;

        /// <summary>
        /// These setters raise PropertyChanged on every assignment, even when the value is
        /// unchanged. The SetProperty-based properties above only notify on a real change.
        /// </summary>
        public bool CanAddPayment { get => _canAddPayment; set { _canAddPayment = value; RaisePropertyChanged(() => CanAddPayment); } }
        public bool CanUpdatePayment { get => _canUpdatePayment; set { _canUpdatePayment = value; RaisePropertyChanged(() => CanUpdatePayment); } }
        /// <summary>
        /// A plain auto-property with no change notification. UpdateTotal reads it to block adding
        /// payments when editing a deposited payment.
        /// </summary>
        public bool IsEditDepositedPayment { get; set; }
        public bool IsCustomerCreditPayment { get; set; }

        public bool CanWriteOffPayment
        {
            get => _canWriteOffPayment;
            set
            {
                _canWriteOffPayment = value;
                RaisePropertyChanged(() => CanWriteOffPayment);
            }
        }

        public bool ShowPaymentsPanel
        {
            get => _showPaymentsPanel;
            set
            {
                _showPaymentsPanel = value;
                RaisePropertyChanged(() => ShowPaymentsPanel);
            }
        }

        public decimal SubTotal { get; set; }
        public decimal TaxAmount { get; set; }
        public decimal Total
        {
            get => _total;
            set
            {
                _total = value;
                RaisePropertyChanged(() => Total);
            }
        }

        public decimal PayMethodMissing { get; set; }
        public decimal CreditMethodMissing { get; set; }
        public decimal DiscountAmount { get; set; }

        /// <summary>
        /// The getter has side effects: each read recomputes the shortfall and stores it in
        /// PayMethodMissing and the panel's PaymentsMissings. It returns an empty string with no
        /// panel, null when nothing is missing, and the validation text otherwise.
        /// </summary>
        public string SavePaymentToolTip
        {
            get
            {
                string result = null;

                if (PaymentPanel == null)
                {
                    return string.Empty;
                }

                // Example: selected rows paying 100 and 50, panel Total 120 and Refund 0 give 150
                // − 120 − 0 = 30 missing, so the message is shown. When editing a customer-credit
                // payment, FullCreditTotal is also subtracted.
                var missingPayment =
                    Items.Where(x => x.Selected)
                        .Sum(x => x.Payment.GetValueOrDefault())
                    - PaymentPanel.PaymentViewModel.Total
                    - PaymentPanel.PaymentViewModel.Refund
                    - (IsCustomerCreditPayment && IsEdit ? PaymentPanel.PaymentViewModel.FullCreditTotal : 0);

                if (missingPayment > 0)
                {
                    PayMethodMissing = PaymentPanel.PaymentViewModel.PaymentsMissings = missingPayment;
                    result = Resources.Dictionary.m_BulkPaymentSaveValidation;
                }
                else
                {
                    // Zero and overpaid (negative) results are both stored as 0, so
                    // PayMethodMissing never goes below zero.
                    PayMethodMissing = PaymentPanel.PaymentViewModel.PaymentsMissings = 0;
                }
                RaisePropertyChanged(() => PayMethodMissing);

                return result;
            }
        }

        public override string NoItemsMessage => Resources.Dictionary.l_invoicesNotFound;

        /// <inheritdoc/>
        public CustomerShortDto SelectedCustomer
        {
            get => _selectedCustomer;
            // The setter does not assign _selectedCustomer itself. It starts
            // OnSavedCustomerChanged and discards the task through Forget, so the assignment does
            // not wait for that work to finish.
            set => OnSavedCustomerChanged(value).Forget();
        }

        public bool ShowCustomerDisplayName { get; set; }

        public ObservableRangeCollection<CustomerShortDto> Customers
        {
            get => _customers;
            set => SetProperty(() => Customers, ref _customers, value);
        }

        public NameDto SaleOrder
        {
            get => _saleOrder;
            set => SetProperty(() => SaleOrder, ref _saleOrder, value);
        }

        public ObservableRangeCollection<NameDto> SaleOrders
        {
            get => _saleOrders;
            set => SetProperty(() => SaleOrders, ref _saleOrders, value);
        }

        public TransactionPanelViewModel TransactionPanel
        {
            get => _transactionPanel;
            set => SetProperty(() => TransactionPanel, ref _transactionPanel, value);
        }

        public ObservableRangeCollection<ChartOfAccountShortInfoDto> ChartOfAccounts
        {
            get => _chartOfAccounts;
            set => SetProperty(() => ChartOfAccounts, ref _chartOfAccounts, value);
        }

        public ObservableRangeCollection<ChartOfAccountShortInfoDto> Accounts
        {
            get => _accounts;
            set => SetProperty(() => Accounts, ref _accounts, value);
        }

        public ChartOfAccountShortInfoDto ChartOfAccount
        {
            get => _chartOfAccount;
            set => SetProperty(() => ChartOfAccount, ref _chartOfAccount, value);
        }

        public ObservableRangeCollection<WarehouseDto> Warehouses { get => _warehouses; set => SetProperty(() => Warehouses, ref _warehouses, value); }

        #endregion

        #region Methods

        /// <inheritdoc/>
        public override object GetHashId(ViewParams viewParams)
        {
            // Identifies the view by the "InputParameter" view parameter, read as a nullable long.
            return viewParams.Get<long?>("InputParameter");
        }

        public override object GetHashId()
        {
            // The parameterless overload identifies an open view by its PaymentId, which is null
            // for a new payment.
            return PaymentId;
        }

        #endregion

        #region Fields

        protected bool SkipChargeFeeUnlinkInvoice { get; set; }
        public bool SkipCreditCardOverpaymentValidation { get; set; }
        protected bool ExcludeWarehouseTypeStores { get; set; }

        #endregion

        #region Properties
        public decimal AvailableCredits { get; set; }

        #endregion

        #region Methods

        /// <summary>
        /// Takes the money available to rows: TotalPayments normally, or the credit amount applied
        /// (null counts as 0) for a customer-credit payment. It then subtracts what every row
        /// already pays and the card fees of recently added cards. The remainder goes to this row,
        /// capped at the row's remaining balance.
        /// </summary>
        public void TrySetPayment(IInvoiceListItemViewModel item)
        {
            decimal availablePaymentAmount;

            if (!IsCustomerCreditPayment)
            {
                availablePaymentAmount = PaymentPanel.PaymentViewModel.TotalPayments;
            }
            else
            {
                availablePaymentAmount = PaymentPanel.PaymentViewModel.CreditPaymentsViewModel.AmountApplied ?? 0;
            }

            decimal totalPayment = availablePaymentAmount - Items
                .Where(x => x.Payment != null).Sum(x => x.Payment.Value)
                - PaymentPanel.PaymentViewModel.Cards.Where(x => x.RecentlyAdded).Sum(x => x.CreditCardFeeAmount ?? 0);


            // The property pattern also rejects a null item. A zero or negative remainder means
            // everything is already distributed, so nothing changes and no notifications are
            // raised.
            if (item is not { Selected: true } || totalPayment <= 0)
            {
                return;
            }

            if (totalPayment != 0)
            {
                // Example: 500 available, rows already paying 300 and no new card fees leave 200.
                // A row with OpenBalance 150, Payment 0 and CreditAmount 20 has 130 left, so its
                // payment becomes 130. A row with nothing left gets 0 added.
                var totalAmount = item.OpenBalance - (item.Payment ?? 0) - (item.CreditAmount ?? 0);

                var minimum = decimal.Zero;

                if (totalAmount > decimal.Zero)
                {
                    minimum = totalPayment > totalAmount ? totalAmount : totalPayment;
                }

                // The existing credit amount is passed through unchanged; only the cash payment
                // grows.
                item.SetPayment((item.Payment ?? decimal.Zero) + minimum, item.CreditAmount);
            }

            UpdateCreditsMissing();
            RaisePropertyChanged(() => SavePaymentToolTip);
        }

        /// <summary>
        /// Outside customer-credit mode, passes the sum of all row credit amounts to
        /// DecreaseApplyedAmount. Rows with no credit amount add nothing.
        /// </summary>
        public void CheckApplyedCredit()
        {
            if (IsCustomerCreditPayment)
            {
                return;
            }

            PaymentPanel.PaymentViewModel.CreditPaymentsViewModel.DecreaseApplyedAmount(Items.Where(x => x.CreditAmount != null).Sum(x => x.CreditAmount.Value));
        }

        /// <summary>
        /// Returns without doing anything until TransactionPanel exists. Pass items to compute from
        /// that list instead of Items.
        /// </summary>
        public void UpdateTotal(IList<IInvoiceListItemViewModel> items = null)
        {
            if (TransactionPanel == null)
            {
                return;
            }

            var itemsList = items != null ? items.ToList() : Items.Cast<IInvoiceListItemViewModel>().ToList();
            var totalItemsList = itemsList.Where(x => x.Selected).ToList();

            // Totals fall back to all rows when none are selected. Sums filtered on Selected
            // further down still come out as 0 in that case.
            if (totalItemsList.Count == 0)
            {
                totalItemsList = itemsList;
            }

            // This branch is for an existing payment that is not being simulated as an edit. Total
            // is the open balance, and the invoice info's Total and Due both equal it.
            if (PaymentId != null && !SimulatePaymentEdit)
            {
                Total = totalItemsList.Sum(x => x.OpenBalance);

                if (TransactionPanel.InvoiceInfo != null)
                {
                    TransactionPanel.InvoiceInfo.Total =
                    TransactionPanel.InvoiceInfo.Due = Total;
                }

                // The payment panel is read-only unless the screen is in edit mode.
                PaymentPanel.PaymentViewModel.IsView = !IsEdit;

                if (IsEdit)
                {
                    PaymentPanel.PaymentViewModel.InvoiceAmount = totalItemsList.Sum(x => (x.Payment ?? 0) + (x.CreditAmount ?? 0));

                    if (!PaymentPanel.PaymentViewModel.WriteOffWasManuallyApplied)
                    {
                        if (PaymentId is null)
                        {
                            decimal currentBalance = totalItemsList.Where(x => x.Selected && x.WriteOffAmount is null).Sum(x => x.OpenBalance - (x.Payment ?? 0) - (x.CreditAmount ?? 0));
                            currentBalance += totalItemsList.Where(x => x.Selected && x.WriteOffAmount is not null).Sum(x => x.WriteOffAmount.Value);

                            PaymentPanel.PaymentViewModel.WriteOffAmount = currentBalance;

                            RecalculateWriteOffForItemsIfNeeded();
                        }
                    }
                }
                else
                {
                    // When viewing, the invoice amount uses each row's PaidAmount plus credit. The
                    // write-off is the sum of the write-offs recorded on rows.
                    PaymentPanel.PaymentViewModel.InvoiceAmount = totalItemsList.Sum(x => x.PaidAmount + (x.CreditAmount ?? 0));
                    PaymentPanel.PaymentViewModel.WriteOffAmount = totalItemsList.Where(x => x.WriteOffAmount.HasValue).Sum(x => x.WriteOffAmount.Value);

                    RecalculateWriteOffForItemsIfNeeded();
                }
            }
            else
            {
                // For a new payment or a simulated edit, Total and the invoice info total come
                // from the same sum of open balances.
                Total =
                TransactionPanel.InvoiceInfo.Total =
                totalItemsList.Sum(x => x.OpenBalance);

                // Due covers every row, selected or not, whose due date is at least a day before
                // now. Example: at 10:00, a row due yesterday at 09:00 counts, but one due
                // yesterday at 11:00 does not.
                TransactionPanel.InvoiceInfo.Due = itemsList
                    .Where(x => x.DueDate <= DateTime.Now - TimeSpan.FromDays(1))
                    .Sum(x => x.OpenBalance);

                PaymentPanel.PaymentViewModel.InvoiceAmount = totalItemsList.Sum(x => (x.Payment ?? 0) + (x.CreditAmount ?? 0));

                if (!PaymentPanel.PaymentViewModel.WriteOffWasManuallyApplied)
                {
                    // Unless the user set the write-off by hand, it defaults to the selected rows'
                    // remaining balances, with a row's own WriteOffAmount replacing its balance.
                    // Example: row A open 100, paid 60 gives 40; row B write-off 15; total 55.
                    decimal currentBalance = totalItemsList.Where(x => x.Selected && x.WriteOffAmount is null).Sum(x => x.OpenBalance - (x.Payment ?? 0) - (x.CreditAmount ?? 0));
                    currentBalance += totalItemsList.Where(x => x.Selected && x.WriteOffAmount is not null).Sum(x => x.WriteOffAmount.Value);

                    PaymentPanel.PaymentViewModel.WriteOffAmount = currentBalance;

                    RecalculateWriteOffForItemsIfNeeded();
                }
            }

            // For a new or edited payment, a write-off that drops to zero also clears the
            // WriteOffPayment flag and refreshes command states.
            if (PaymentId is null || IsEdit)
            {
                if (PaymentPanel.PaymentViewModel.WriteOffAmount == 0)
                {
                    PaymentPanel.PaymentViewModel.WriteOffPayment = false;
                    RaiseCanExecuteChanged();
                }
            }

            // The payments panel is shown whenever there are rows, or for an existing payment even
            // with no rows.
            ShowPaymentsPanel = itemsList.Count > 0 || PaymentId != null;
            CanWriteOffPayment = totalItemsList.Count > 0 && CanEditPayment;

            CanUpdatePayment = CanEditPayment;
            // Adding a payment needs write-off rights (rows plus CanEditPayment). It is blocked
            // when editing a ManuallyApproved or Paid merchant transaction, a deposited payment, a
            // customer-credit payment or a simulated edit. It is also blocked when editing a
            // payment that already has gift cards or vouchers.
            CanAddPayment = CanWriteOffPayment && (!IsEdit || MerchantTransactionStatus is not (
                MerchantTransactionStatus.ManuallyApproved or
                MerchantTransactionStatus.Paid)) &&
                !IsEditDepositedPayment && !IsCustomerCreditPayment && !SimulatePaymentEdit &&
                (IsEdit ? PaymentPanel.PaymentViewModel.GiftCards.Count == 0 && PaymentPanel.PaymentViewModel.Vouchers.Count == 0 : true);

            // Only payments on rows without validation errors count. If they sum to 0, Total is
            // used instead, so a fresh selection with no amounts offers its full open balance.
            var totalCheck = totalItemsList.Where(x => x.Payment.HasValue && !x.HasErrors).Sum(x => x.Payment.Value);
            PaymentPanel.PaymentViewModel.AvailableInvoicePayment = totalCheck != 0 ? totalCheck : Total;

            // When viewing an existing payment, unpaid is computed from TotalAmount minus payment,
            // credit and write-off. In the other cases it is OpenBalance minus payment and credit,
            // over selected rows only.
            if (PaymentId != null && !SimulatePaymentEdit)
            {
                if (IsEdit)
                {
                    PaymentPanel.PaymentViewModel.UnpaidAmount = itemsList.Where(x => x.Selected).Sum(x => x.OpenBalance - (x.Payment ?? 0) - (x.CreditAmount ?? 0));
                }
                else
                {
                    PaymentPanel.PaymentViewModel.UnpaidAmount = itemsList.Where(x => x.Selected)
                        .Sum(x => x.TotalAmount - (x.Payment ?? 0) - (x.CreditAmount ?? 0) - (x.WriteOffAmount ?? 0));
                }
            }
            else
            {
                PaymentPanel.PaymentViewModel.UnpaidAmount = itemsList.Where(x => x.Selected).Sum(x => x.OpenBalance - (x.Payment ?? 0) - (x.CreditAmount ?? 0));
            }

            // UpdateCreditsMissing runs before the tooltip is raised. Re-reading
            // SavePaymentToolTip then recomputes PayMethodMissing against the totals just set.
            UpdateCreditsMissing();
            RaisePropertyChanged(() => SavePaymentToolTip);

            // InvoiceInfo can be null here, so the OpenBalance refresh is skipped in that case.
            TransactionPanel.InvoiceInfo?.RaisePropertyChanged(() => TransactionPanel.InvoiceInfo.OpenBalance);

            RaiseCanExecuteChanged();
        }

        /// <summary>
        /// The sender is ignored. Any selection change reloads the transaction documents without
        /// waiting for the reload to finish.
        /// </summary>
        public void SelectionChanged(IInvoiceListItemViewModel sender)
        {
            ReloadTransactionDocuments().Forget();
        }

        #endregion
    }
}
