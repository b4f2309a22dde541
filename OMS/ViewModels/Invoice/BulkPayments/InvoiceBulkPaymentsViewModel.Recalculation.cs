/*
 * Distributes the money and customer credit entered in the payment panel across the invoice rows
 * of a bulk customer payment. It also loads or defaults an existing payment and prepares and
 * handles merchant card charges. RecalculatePayments is the entry point for distribution. It
 * either trims item credits down to the credit actually applied, or hands off to SetPayments,
 * which fills open balances with unallocated money and then calls ApplyCredit to spread the
 * leftover credit. InitPayment fills the payment panel and transaction panel from a saved payment.
 * ChargePayment and OnChargePaymentApproved bracket a merchant charge, with the approval turning
 * the screen into an edit of the resulting payment.
 */
using OMS.Domain.Base.Interfaces;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.Filter.Customer;
using OMS.Models.Shared.Filter.Payments;
using OMS.Shared.Common.Enums;
using OMS.Utils;
using OMS.View.Core;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Base.Interfaces.Order;
using OMS.ViewModels.Core.Invoice;
using OMS.ViewModels.Core.Payments.Interfaces;
using OMS.ViewModels.Core.Payments.Interfaces.PaymentParts;
using OMS.ViewModels.TransactionPanel;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using OMS.Models.Shared.Payment.Merchant.Enums;
using OMS.Domain.Models.ActionLog;
using OMS.CashRegister;
using OMS.Domain.Models.MerchantPayments;
using OMS.Domain.Models.Payment;
using OMS.Models.Shared.Payment;
using OMS.ViewModels.Reports;
using OMS.Shared.Common.Models;

namespace OMS.ViewModels.Invoice.BulkPayments;
public partial class InvoiceBulkPaymentsViewModel : SelectableListViewModel<OrderForPaymentDto, OrderForPaymentFilter, InvoiceBulkPaymentsItemViewModel>, ICustomerPaymentBasedViewModel, IPaymentBasedViewModel, IBulkPaymentBasedViewModel, IInvoiceListViewModel, ISelectableParentViewModel, ISyncEntityViewModel, IIdModel, IEditableWriteOffViewModel, IHandleEscOrder
    {
        #region Private

        /// <summary>
        /// Recomputes row payments and credits from the panel totals. Selected rows are filled
        /// first, and all rows are used when none is selected. Passing skipItemCredits leaves
        /// existing item credits untouched and distributes money only.
        /// </summary>
        private void RecalculatePayments(bool skipItemCredits = false)
        {
            // With no rows there is nothing to distribute, so only the missing-credit counter and
            // the save tooltip are refreshed.
            if (Items == null)
            {
                CreditMethodMissing = 0;
                RaisePropertyChanged(() => SavePaymentToolTip);

                return;
            }

            var selectedItems = Items?.Where(x => x.Selected).ToList();
            var creditTotal = PaymentPanel.PaymentViewModel.CreditPaymentsViewModel.AmountApplied;

            // Card fees on recently added cards are excluded, so only the amount meant for
            // invoices is spread over the rows.
            var total = PaymentPanel.PaymentViewModel.Total + PaymentPanel.PaymentViewModel.Refund - PaymentPanel.PaymentViewModel.Cards.Where(x => x.RecentlyAdded).Sum(x => x.CreditCardFeeAmount ?? 0);

            if (!skipItemCredits)
            {
                // A positive value means rows hold more credit than the credit panel applies. For
                // example, row credits of 30 and 50 against 60 applied give an excess of 20.
                var itemsTotalCredits = Items.Where(x => x.CreditAmount != null).Sum(x => x.CreditAmount.Value) - (creditTotal ?? 0);

                if (itemsTotalCredits > 0)
                {
                    // Removes the excess in row order. With the example above, the first row's 30
                    // drops to 10 and the excess reaches 0, leaving 60 in total. This pass returns
                    // without redistributing payments.
                    foreach (var item in Items.Where(x => x.CreditAmount != null).ToList())
                    {
                        if (itemsTotalCredits == 0)
                        {
                            break;
                        }

                        if (item.CreditAmount == null)
                        {
                            break;
                        }

                        if (item.CreditAmount > itemsTotalCredits)
                        {
                            var newCredit = (decimal)item.CreditAmount - itemsTotalCredits;
                            item.SetPayment(item.Payment, newCredit);
                            itemsTotalCredits = 0;
                        }
                        else
                        {
                            var itemCredit = (decimal)item.CreditAmount;
                            item.SetPayment(item.Payment, null);
                            itemsTotalCredits -= itemCredit;
                        }
                    }

                    UpdateTotal();
                    RaisePropertiesChanged();

                    return;
                }

                UpdateCreditsMissing();
            }

            if (skipItemCredits)
            {
                // A null credit total makes the `creditTotal > 0M` test in ApplyCredit false, so
                // no credit is distributed.
                creditTotal = null;
            }

            if (selectedItems.Count > 0)
            {
                SetPayments(selectedItems, ref total, ref creditTotal);

                UpdateTotal();
                RaisePropertiesChanged();

                return;
            }

            // SetPayments already calls UpdateTotal, but unlike the selected-rows branch this path
            // raises no property changes here.
            SetPayments(Items, ref total, ref creditTotal);
        }

        /// <summary>
        /// Spreads the remaining credit over rows whose open balance is not yet covered by payment
        /// plus existing credit. Each row gets at most its uncovered part, added on top of any
        /// credit it already has. Rows are still visited after the credit runs out, but nothing
        /// changes for them.
        /// </summary>
        private void ApplyCredit(IList<InvoiceBulkPaymentsItemViewModel> items, ref decimal? creditTotal)
        {
            foreach (var item in items)
            {
                if (creditTotal > 0M)
                {
                    var balanceTemp = item.OpenBalance - (item.Payment ?? 0);
                    var creditTemp = balanceTemp - (item.CreditAmount ?? 0);
                    if (creditTemp <= 0)
                    {
                        continue;
                    }

                    var appliedCredit = creditTotal.Value > creditTemp ? creditTemp : creditTotal.Value;

                    creditTotal -= appliedCredit;

                    if (item.CreditAmount != null)
                    {
                        appliedCredit += (decimal)item.CreditAmount;
                    }

                    item.SetPayment(item.Payment, appliedCredit);
                }
            }

            UpdateTotal();
        }

        /// <summary>
        /// Fills the rows' open balances in list order. Only money and credit not already sitting
        /// on rows is spread. For example, a total of 100 with row A (open 70, no payment) and row
        /// B (open 50, payment 10) first becomes 90. A takes 70, and B takes the last 20 for a
        /// payment of 30.
        /// </summary>
        private void SetPayments(IList<InvoiceBulkPaymentsItemViewModel> items, ref decimal total, ref decimal? creditTotal)
        {
            var paymentTotal = items.Where(x => x.Payment.HasValue).Sum(x => x.Payment.Value);
            // Amounts already on rows are subtracted and the result is clamped at zero, so rows
            // that already carry payments keep them and no negative total is spread.
            total = total > paymentTotal ? total - paymentTotal : 0;

            if (creditTotal.HasValue)
            {
                var totalCredits = items.Where(x => x.CreditAmount.HasValue).Sum(x => x.CreditAmount.Value);
                // The credit is reduced by credits already on rows in the same way. It stays null
                // when the caller cleared it.
                creditTotal = creditTotal > totalCredits ? creditTotal - totalCredits : 0;
            }

            foreach (var item in items)
            {
                if (total == decimal.Zero)
                {
                    break;
                }

                var balanceTemp = item.OpenBalance - (item.Payment ?? 0);
                // The uncovered part is what remains after both payment and credit. Fully covered
                // or overpaid rows are skipped.
                var creditTemp = balanceTemp - (item.CreditAmount ?? 0);
                if (creditTemp <= 0)
                {
                    continue;
                }

                var appliedPayment = total > creditTemp ? creditTemp : total;

                total -= appliedPayment;

                if (item.Payment != null)
                {
                    appliedPayment += (decimal)item.Payment;
                }

                if (appliedPayment == 0 && item.Payment != null)
                {
                    appliedPayment = (decimal)item.Payment;
                }

                // A row whose computed payment is not positive is stored with a null payment
                // rather than zero. Its credit is kept as it is.
                item.SetPayment(appliedPayment > 0 ? appliedPayment : null, item.CreditAmount);
            }

            // Credit is applied after payments, so it only covers balances that the money left
            // open.
            ApplyCredit(items, ref creditTotal);
            UpdateTotal();
        }

        /// <summary>
        /// Points the transaction panel at the given ids, or at the selected rows that have ids,
        /// and reloads it. It then refreshes the customer's open credit, which is 0 when no
        /// customer is chosen.
        /// </summary>
        private async Task ReloadTransactionDocuments(IList<long> itemIds = null)
        {
            if (TransactionPanel != null)
            {
                TransactionPanel.ParentIds = itemIds ?? Items.Where(x => x.Selected && x.Id != null).Select(x => x.Id.Value).ToList();
                TransactionPanel.Customer = _selectedCustomer;

                await TransactionPanel.RefreshData(false);
            }

            if (TransactionPanel != null)
            {
                TransactionPanel.InvoiceInfo.Credit = _selectedCustomer != null ? await _customerService.GetCustomerOpenCreditForPayment(_selectedCustomer.Id.Value) : 0;
            }

            TransactionPanel?.RaisePropertiesChanged();
        }

        /// <summary>
        /// Loads the payment for PaymentId into the view. When no payment is found, it sets
        /// defaults for a new one: the current date and the user's default warehouse.
        /// </summary>
        private async Task InitPayment()
        {
            var model = await _paymentService.LoadPayments(null, PaymentId, false);
            if (model != null)
            {
                PaymentNumber = model.Number;
                Received = model.Received;
                SaleOrder = model.SaleOrder;
                ChartOfAccount = model.AccountingChartOfAccount;
                CanDeletePayment = model.CanDelete;
                IsDeposited = model.IsDeposited;
                Deposit = model.Deposit;
                // A customer-credit payment is shown as a single cash line of its credit amount,
                // flagged UIIgnorable.
                if (model.IsCustomerCreditPayment)
                {
                    model.InCash = new List<PaymentCashModel>
                        {
                            new PaymentCashModel {
                                Amount = model.CreditAmount.Value,
                                UIIgnorable = true,
                            }
                        };
                }
                else
                {
                    model.FullWriteOffPayment();
                }

                if (IsEdit)
                {
                    model.PutOnBalance = 0;
                    model.WriteOffChartOfAccount = model.WriteOffAmounts?.FirstOrDefault()?.ChartOfAccount;
                    // The total-changed handler is detached while the panel is reset and refilled
                    // so that loading does not trigger OnPaymentTotalChanged. It is reattached
                    // afterwards.
                    PaymentPanel.PaymentViewModel.TotalChanged.Remove(OnPaymentTotalChanged);
                    PaymentPanel.PaymentViewModel.Reset();
                    PaymentPanel.PaymentViewModel.SetModel(model);
                    PaymentPanel.PaymentViewModel.TotalChanged.Add(OnPaymentTotalChanged);
                    UpdateTotal();

                    RaisePropertiesChanged();

                    // Edit mode returns here. It skips merchant status, refund state, logs,
                    // warehouse loading and the final merchant property notifications.
                    return;
                }
                else
                {
                    CanShowMerchantPayment = PaymentPanel.PaymentViewModel.CanChargePayment && model.CanShowMerchantPayment;
                    MerchantTransactionStatus = model.MerchantPaymentStatus;
                }

                MerchantTransactionAmount = model.MerchantPaymentAmount;

                IsJournalEntry = model.IsJournalEntryPayment;

                SavedRefundAmount = model.RefundAmount;
                RaisePropertyChanged(() => SavedRefundAmount);
                IsCustomerCreditPayment = model.IsCustomerCreditPayment;

                // A refund stays possible while the merchant status is not Refund and less than
                // the full amount has been refunded. For example, an amount of 100 with 40 already
                // refunded allows a refund.
                CanRefund = MerchantTransactionStatus != MerchantTransactionStatus.Refund && (!SavedRefundAmount.HasValue || model.Amount > SavedRefundAmount.Value);
                RaisePropertyChanged(() => CanRefund);
                RaisePropertyChanged(() => CanEditPayment);

                PaymentPanel.PaymentViewModel.Reset();
                PaymentPanel.PaymentViewModel.SetModel(model);
                TransactionPanel.InvoiceInfo.Refund = SavedRefundAmount;
                TransactionPanel.InvoiceInfo.CheckRefunds = model.SavedCheckRefunds;

                var logs = await _paymentService.LoadLogs(PaymentId.Value);
                // The logs are replaced rather than appended, so reloading does not duplicate
                // entries.
                TransactionPanel.TransactionLogs.Logs.Clear();
                TransactionPanel.TransactionLogs.Logs.AddRange(logs);
                _warehouseId = model.WarehouseId;
                // A warehouse already chosen in the panel is kept. Otherwise the payment's
                // warehouse, if it has one, is fetched.
                if (PaymentPanel.PaymentViewModel.Warehouse == null)
                {
                    if (model.WarehouseId.HasValue)
                    {
                        PaymentPanel.PaymentViewModel.Warehouse = await _warehouseService.Get(model.WarehouseId.Value);
                    }
                }
            }
            else
            {
                CanShowMerchantPayment = false;
                MerchantTransactionStatus = MerchantTransactionStatus.None;
                MerchantTransactionAmount = null;
                PaymentPanel.PaymentViewModel.PaymentDate = DateTime.Now;
                PaymentPanel.PaymentViewModel.Warehouse = await _warehouseService.GetDefaultByUser();
            }

            RaisePropertyChanged(() => CanShowMerchantPayment);
            RaisePropertyChanged(() => MerchantTransactionStatus);
            RaisePropertyChanged(() => MerchantTransactionAmount);
        }

        /// <summary>
        /// Builds the merchant charge request, passes it to the charge screen through
        /// ViewParams["InputParameter"], and then reloads this view's data.
        /// </summary>
        private async Task ChargePayment()
        {
            var model = new MerchantPaymentInitModel
            {
                IsEdit = true,
                CreditCardId = PaymentPanel.PaymentViewModel.Cards?.FirstOrDefault()?.CreditCardId,
            };

            // Refunded or voided transactions get no amount, so the charge screen receives one
            // only for other statuses.
            if (MerchantTransactionStatus != MerchantTransactionStatus.Refund && MerchantTransactionStatus != MerchantTransactionStatus.Void)
            {
                model.Amount = PaymentPanel.PaymentViewModel.Total;
            }

            await InitMerchantPaymentModel(model);

            ViewParams["InputParameter"] = model;

            _navigationExplorer.ShowChargePayment();

            await RefreshData();
        }

        #endregion

        #region Public

        /// <summary>
        /// Fills the order side of a merchant request. It uses the selected rows, or every row when
        /// none is selected, and requires SelectedCustomer to have an Id. It does no asynchronous
        /// work.
        /// </summary>
        public Task InitMerchantPaymentModel(MerchantPaymentInitModel model)
        {
            var selected = Items.Where(x => x.Selected).ToList();

            if (selected.Count == 0)
            {
                selected = Items.ToList();
            }

            model.OrderId = model.IsEdit ? PaymentId : null;
            // OrderNumber joins only the selected rows' numbers, so it is empty when nothing is
            // selected even though OrdersInfos then lists every row.
            model.OrderNumber = string.Join(", ", Items.Where(x => x.Selected).Select(x => x.Number));
            model.BusinessObjectType = BusinessObjectType.ReceivePayment;
            model.OrdersInfos = selected.Select(x => new NameDto { Id = x.Id, Name = x.Number, BusinessObjectType = x.Type }).ToList();
            model.CustomerId = SelectedCustomer.Id.Value;

            return Task.CompletedTask;
        }

        public long? GetWarehouseId() => PaymentPanel?.PaymentViewModel?.Warehouse?.Id;

        #endregion

        #region Handlers

        /// <summary>
        /// After a charge is approved, this reads the merchant info from the last card's model,
        /// falling back to the last check's. It then switches the view to editing the resulting
        /// received payment and blocks adding further payments.
        /// </summary>
        private void OnChargePaymentApproved(object sender, ChargePaymentApprovedEventArgs e)
        {
            var paymentCardsAndChecksModel = (PaymentPanel.PaymentViewModel.Cards.LastOrDefault()?.Model as MerchantPaymentBaseModel ?? PaymentPanel.PaymentViewModel.Checks.LastOrDefault()?.Model) as MerchantPaymentBaseModel;
            if (paymentCardsAndChecksModel?.MerchantInfo?.MerchantPaymentInfo != null)
            {
                PaymentId = paymentCardsAndChecksModel.MerchantInfo.MerchantPaymentInfo.ReceivePaymentId;
                RaisePropertyChanged(() => PaymentId);

                SimulatePaymentEdit = true;
                RaisePropertyChanged(() => SimulatePaymentEdit);

                RaisePropertyChanged(() => CanEditPayment);

                PaymentPanel.ParentViewModel.CanAddPayment = false;

                MerchantTransactionAmount = paymentCardsAndChecksModel.MerchantInfo.MerchantPaymentInfo.MerchantPaymentAmount;
                RaisePropertyChanged(() => MerchantTransactionAmount);

                MerchantTransactionStatus = paymentCardsAndChecksModel.MerchantInfo.MerchantPaymentInfo.MerchantTransactionStatus;
                RaisePropertyChanged(() => MerchantTransactionStatus);

                // Without a memo from the merchant, the handler stops here and
                // SkipChargeFeeUnlinkInvoice is left as it is.
                if (string.IsNullOrEmpty(paymentCardsAndChecksModel.MerchantInfo.MerchantPaymentInfo.ReceivePaymentMemo))
                {
                    return;
                }

                // The merchant memo goes on a new line after any existing memo instead of
                // replacing it.
                if (!string.IsNullOrEmpty(PaymentPanel.PaymentViewModel.Memo))
                {
                    PaymentPanel.PaymentViewModel.Memo += Environment.NewLine + paymentCardsAndChecksModel.MerchantInfo.MerchantPaymentInfo.ReceivePaymentMemo;
                }
                else
                {
                    PaymentPanel.PaymentViewModel.Memo = paymentCardsAndChecksModel.MerchantInfo.MerchantPaymentInfo.ReceivePaymentMemo;
                }

                SkipChargeFeeUnlinkInvoice = true;
            }
        }

        #endregion
    }
