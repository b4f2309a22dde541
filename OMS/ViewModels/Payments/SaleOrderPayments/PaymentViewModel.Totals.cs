using DevExpress.Mvvm;
using OMS.Domain.Models.Payment;
using OMS.Models.Shared;
using OMS.Models.Shared.Payment;
using OMS.Models.Shared.Payment.Merchant;
using OMS.Models.Shared.Payment.Merchant.Results;
using OMS.Resources;
using OMS.Shared.Common.Constants;
using OMS.Shared.Common.Extensions;
using OMS.Shared.Common.Helpers;
using OMS.UnitOfMeasure.Models;
using OMS.Utils;
using OMS.Utils.Extensions;
using OMS.ViewModels.Base;
using OMS.ViewModels.CashRegister;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Payments.Interfaces;
using OMS.ViewModels.Core.Payments.Interfaces.PaymentParts;
using OMS.ViewModels.Invoice.BulkPayments;
using OMS.ViewModels.SaleOrder;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
namespace OMS.ViewModels.Payments.SaleOrderPayments
{
    /// <summary>
    /// Represents the base view model for sale order payment.
    /// </summary>
    public partial class PaymentViewModel : EditViewModel<ReceivePaymentModel>, IPaymentViewModel
    {
        /// <summary>
        /// Gets the over payment.
        /// </summary>
        /// <value>
        /// The over payment.
        /// </value>
        public decimal OverPayment
        {
            get
            {
                if (CreditIsSoleTender)
                {
                    return CreditSoleTenderOverPayment();
                }

                decimal totalValue = TotalPayments;

                // Caps the applied credit at the parent order total, so credit beyond what the
                // order costs never counts as overpayment. With a total of 80 and 100 of credit
                // applied, only 80 is added.
                var creditPayment = this.CreditPaymentsViewModel.AmountApplied.HasValue && this.CreditPaymentsViewModel.AmountApplied.Value > ParentViewModel.ParentViewModel.Total ? ParentViewModel.ParentViewModel.Total : this.CreditPaymentsViewModel.AmountApplied.GetValueOrDefault();

                totalValue += creditPayment;

                // A negative parent total (a return) is subtracted, which adds its size to the
                // payments. This lets refunds and payments be compared against the same positive
                // scale.
                if (ParentViewModel.ParentViewModel.Total < 0)
                {
                    totalValue -= ParentViewModel.ParentViewModel.Total;
                }

                // Returns straight away when the payments add up to zero. This skips rounding the
                // invoice and every comparison below.
                if (!(totalValue != 0))
                {
                    return totalValue;
                }

                decimal sourAmount = _invoiceAmount.RoundTotal();

                // When the invoice amount is negative but the payments are positive, no
                // overpayment is reported.
                if (sourAmount < 0 && totalValue > 0)
                {
                    return default(decimal);
                }

                // Overpayment is only looked at when payments go beyond the rounded invoice amount
                // or end up negative. Anything in between means the order is not yet fully paid,
                // so the result is zero.
                if (totalValue > sourAmount || totalValue < 0)
                {
                    // If the total is below the excess built from cash, on-account amounts,
                    // invoice, refund, credit and put-on-balance, the negated total is returned
                    // instead of that excess.
                    if (totalValue < RealCash - OnAccounts.Sum(x => x.Amount) - sourAmount - _refund + creditPayment + PutOnBalance)
                    {
                        return -totalValue;
                    }

                    decimal previousPaymentsExcess = RealCash - OnAccounts.Sum(x => x.Amount) - sourAmount - _refund + creditPayment + PutOnBalance;

                    // When payments cannot be removed, card charge amounts are taken out of the
                    // excess, since those charges are already settled with the card processor.
                    if (ParentViewModel?.CanRemovePayments != true)
                    {
                        previousPaymentsExcess -= Cards.Sum(x => x.CreditCardChargeAmount ?? 0);
                    }

                    // Clamps the excess at zero so this property never reports a negative
                    // overpayment through this branch.
                    if (previousPaymentsExcess < 0)
                    {
                        previousPaymentsExcess = 0;
                    }

                    return previousPaymentsExcess;
                }
                return default(decimal);
            }
        }

        /// <summary>
        /// Gets the over payment including the refund and credit in the calculation.
        /// Only use for showing in the UI the str over payment value.
        /// </summary>
        public decimal GetOverPayment(bool isProcessed)
        {
            // When credit is the only tender, overpayment is just the available credit minus the
            // invoice amount. This is the same as the OverPayment property.
            if (CreditIsSoleTender)
            {
                return CreditSoleTenderOverPayment();
            }

            decimal totalValue = TotalPayments;

            // Differs from OverPayment in two ways. Refund is added to the uncapped credit. When
            // the cap applies, the result is the parent total alone and the refund is left out.
            // With a total of 80 and 100 applied, creditPayment is 80. With 50 applied and a
            // refund of 10, it is 60.
            var creditPayment = this.CreditPaymentsViewModel.AmountApplied.HasValue && this.CreditPaymentsViewModel.AmountApplied.Value > ParentViewModel.ParentViewModel.Total ? ParentViewModel.ParentViewModel.Total : this.CreditPaymentsViewModel.AmountApplied.GetValueOrDefault() + Refund;

            totalValue += creditPayment;

            if (ParentViewModel.ParentViewModel.Total < 0)
            {
                totalValue -= ParentViewModel.ParentViewModel.Total;
            }

            if (!(totalValue != 0))
            {
                return totalValue;
            }

            decimal sourAmount = _invoiceAmount.RoundTotal();

            if (sourAmount < 0 && totalValue > 0)
            {
                return default(decimal);
            }

            if (totalValue > sourAmount || totalValue < 0)
            {
                // Unlike OverPayment, this threshold and the excess below leave out _refund and
                // PutOnBalance, because the refund is already folded into creditPayment.
                if (totalValue < RealCash + creditPayment - OnAccounts.Sum(x => x.Amount) - sourAmount)
                {
                    return -totalValue;
                }

                decimal previousPaymentsExcess = RealCash - OnAccounts.Sum(x => x.Amount) - sourAmount + creditPayment;

                // Card charge amounts are taken out only when payments cannot be removed, the same
                // as in OverPayment.
                if (ParentViewModel?.CanRemovePayments != true)
                {
                    previousPaymentsExcess -= Cards.Sum(x => x.CreditCardChargeAmount ?? 0);
                }

                if (previousPaymentsExcess < 0)
                {
                    previousPaymentsExcess = 0;
                }

                return previousPaymentsExcess;
            }

           return default(decimal);
        }

        /// <summary>
        /// Gets the over payment for display purposes.
        /// </summary>
        public decimal OverPaymentDisplay => OverPayment;


        /// <summary>
        /// Gets the total.
        /// </summary>
        /// <value>
        /// The total.
        /// </value>
        public decimal Total => RealCash + (ParentViewModel.ParentViewModel is InvoiceBulkPaymentsViewModel ? 0 : AppliedWriteOffAmount);

        /// <summary>
        /// Gets the available invoice payment.
        /// </summary>
        /// <value>
        /// The available invoice payment.
        /// </value>
        public decimal? AvailableInvoicePayment { get => _availableInvoicePayment; set => SetProperty(() => AvailableInvoicePayment, ref _availableInvoicePayment, value); }

        /// <summary>
        /// Gets the available amount.
        /// </summary>
        /// <value>
        /// The available amount.
        /// </value>
        public decimal AvailableAmount { get => _availableAmount; set => SetProperty(() => AvailableAmount, ref _availableAmount, value); }
        
        /// <summary>
        /// Gets the unpaid amount.
        /// </summary>
        /// <value>
        /// The unpaid amount.
        /// </value>
        public decimal UnpaidAmount { get => _unpaidAmount; set => SetProperty(() => UnpaidAmount, ref _unpaidAmount, value); }

        /// <summary>
        /// Gets the payment due.
        /// </summary>
        /// <value>
        /// The payment due.
        /// </value>
        [ActionRule(Order = 0, Action = "ValidatePaymentDue", ErrorMessageCode = "m_paymentDueEqualZero")]
        public decimal PaymentDue
        {
            get
            {
                // When an unpaid amount is set, it takes precedence over every calculation below.
                if (UnpaidAmount > 0)
                {
                    return UnpaidAmount;
                }

                decimal paymentDue;

                var creditPayment = this.CreditPaymentsViewModel.AmountApplied.GetValueOrDefault();

                // A known available invoice payment wins over the invoice amount. Otherwise the
                // due is based on the invoice amount, and it is zero when both are missing or the
                // invoice amount is zero.
                if (AvailableInvoicePayment.HasValue)
                {
                    paymentDue = AvailableInvoicePayment.Value - Total - creditPayment;
                }
                else if (_invoiceAmount != 0)
                {
                    // Adding the refund back raises what is still owed. For example, an invoice of
                    // 100 with a total of 60, a refund of 10 and credit of 20 gives 30.
                    var amount = _invoiceAmount.RoundTotal() - Total + _refund - creditPayment;

                    // Write-offs reduce the amount due. Fees on recently added cards increase it,
                    // because a new card charge carries its fee into this payment. Continuing the
                    // example, a write-off of 5 and a card fee of 2 give 27.
                    paymentDue = amount - (AppliedWriteOffs?.Sum(x => x.Amount) ?? 0) + Cards.Where(x => x.RecentlyAdded).Sum(x => x.CreditCardFeeAmount ?? 0);
                }
                else
                {
                    paymentDue = 0;
                }

                return paymentDue;
            }
        }

        /// <summary>
        /// Gets the put on balance.
        /// </summary>
        /// <value>
        /// The put on balance.
        /// </value>
        public decimal PutOnBalance { get => -_putOnBalance; set => SetProperty(() => PutOnBalance, ref _putOnBalance, -value); }

        /// <summary>
        /// Gets the deposit due.
        /// </summary>
        /// <value>
        /// The deposit due.
        /// </value>
        public decimal? DepositDue { get => _depositDue; set => SetProperty(() => DepositDue, ref _depositDue, value); }

        /// <summary>
        /// Gets the amount due is valid.
        /// </summary>
        /// <value>
        /// The amount due is valid.
        /// </value>
        public bool AmountDueIsValid => AmountDue == 0;

        /// <summary>
        /// Gets the amount due.
        /// </summary>
        /// <value>
        /// The amount due.
        /// </value>
        public decimal AmountDue
        {
            get
            {
                // An unpaid amount above zero overrides the invoice-based calculation, the same as
                // in PaymentDue.
                if (UnpaidAmount > 0)
                {
                    return UnpaidAmount;
                }

                var amount = _invoiceAmount.RoundTotal() - TotalApplied;

                // A negative remainder is clamped to zero when the total is positive. This way an
                // overpayment on a normal sale never shows up as a negative amount due. A negative
                // remainder is kept when the total is not positive, as with returns.
                if (amount < 0 && Total > 0)
                {
                    amount = 0;
                }

                return amount.RoundTotal();
            }
        }
        /// <summary>
        /// Amount due with the applied write-offs added back. It shows what would be owed if
        /// nothing had been written off.
        /// </summary>
        public decimal AmountDueWithoutWriteOff
        {
            get
            {
                return AmountDue + (AppliedWriteOffs?.Sum(x => x.Amount) ?? 0);
            }
        }

        /// <summary>
        /// Gets the total cash.
        /// </summary>
        /// <value>
        /// The total cash.
        /// </value>
        public decimal TotalCash => Cash.Sum(x => x.Amount);

        /// <summary>
        /// Gets the total check.
        /// </summary>
        /// <value>
        /// The total check.
        /// </value>
        public decimal TotalCheck => Checks.Sum(x => x.Amount);

        /// <summary>
        /// Gets the total gift card.
        /// </summary>
        /// <value>
        /// The total gift card.
        /// </value>
        public decimal TotalGiftCard => GiftCards.Sum(x => x.Amount);

        /// <summary>
        /// Gets the total on account.
        /// </summary>
        /// <value>
        /// The total on account.
        /// </value>
        public decimal TotalOnAccount => OnAccounts.Sum(x => x.Amount);
        public decimal TotalVoucher => Vouchers.Sum(x => x.Amount);
        public decimal TotalCard => Cards.Sum(x => x.Amount);
        /// <summary>
        /// Sums the applied amounts of the ApplyedCredits collection. This is separate from the
        /// credit tracked by CreditPaymentsViewModel.
        /// </summary>
        public decimal TotalCreditsApplied => ApplyedCredits.Sum(x => x.AppliedAmount);
        public decimal TotalCredit { get; set; }
        /// <summary>
        /// Falls back to zero when there is no credit view model or no amount has been applied.
        /// </summary>
        public decimal FullCreditTotal => this.CreditPaymentsViewModel?.AmountApplied ?? 0;
        public bool CreditIsSoleTender { get; set; }

        public decimal AvailableCreditTotal => this.CreditPaymentsViewModel?.Items?.Sum(x => x.AppliedAmount) ?? 0;

        /// <summary>
        /// Never negative. For example, 120 of available credit on an invoice of 100 gives 20, and
        /// 80 of credit gives 0.
        /// </summary>
        private decimal CreditSoleTenderOverPayment()
        {
            decimal overPayment = AvailableCreditTotal - _invoiceAmount.RoundTotal();

            return overPayment > 0 ? overPayment : 0;
        }

        /// <summary>
        /// Gets a value indicating whether this instance has payments.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance has payments; otherwise, <c>false</c>.
        /// </value>
        public bool HasPayments => Checks.Count > 0 || Cards.Count > 0 || Cash.Count > 0 || CustomerCredits.Count > 0 || SplitPayments.Count > 0 || GiftCards.Count > 0 || Vouchers.Count > 0;

        /// <summary>
        /// Gets a value indicating whether the payment parts have changes.
        /// </summary>
        /// <value>
        /// <c>true</c> if payments were removed or added; otherwise, <c>false</c>.
        /// </value>
        public bool HasChangesInPaymentParts
        {
            get
            {
                // Only cheques, cards and cash are checked for new parts, and parts marked
                // UI-ignorable are skipped. Any removal counts as a change whatever type it was.
                if (_hasRemovedPayments ||
                    Checks.Any(x => !x.UIIgnorable && x.IsNew) ||
                    Cards.Any(x => !x.UIIgnorable && x.IsNew) ||
                    Cash.Any(x => !x.UIIgnorable && x.IsNew))
                {
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// Gets a value indicating whether [has new payments].
        /// </summary>
        /// <value>
        /// <c>true</c> if [has new payments]; otherwise, <c>false</c>.
        /// </value>
        public bool HasNewPayments
        {
            get
            {
                bool hasNewPayments;

                // Simulated payment edits always count as having new payments, so the save path
                // runs even when nothing was added.
                if (ParentViewModel.ParentViewModel.SimulatePaymentEdit)
                {
                    hasNewPayments = true;
                }
                else if (ParentViewModel.CanRemovePayments)
                {
                    hasNewPayments = Checks.Any();
                    hasNewPayments = hasNewPayments || Cards.Any();
                    hasNewPayments = hasNewPayments || Cash.Any();
                }
                else
                {
                    hasNewPayments = Checks.Any(x => x.IsNew);
                    hasNewPayments = hasNewPayments || Cards.Any(x => x.IsNew);
                    hasNewPayments = hasNewPayments || Cash.Any(x => x.IsNew);
                }

                return hasNewPayments;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance has saved payments.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance has saved payments; otherwise, <c>false</c>.
        /// </value>
        public bool HasSavedPayments =>
            Cash.Any(x => !x.IsNew)
            || Checks.Any(x => !x.IsNew)
            || Cards.Any(x => !x.IsNew)
            || GiftCards.Any(x => !x.IsNew)
            || Vouchers.Any(x => !x.IsNew)
            || _usedByCreditPayments?.Count > 0;

        /// <summary>
        /// Gets a value indicating whether this instance has charges.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance has charges; otherwise, <c>false</c>.
        /// </value>
        public bool HasCharges => this.CreditPaymentsViewModel.AmountApplied.GetValueOrDefault() > 0 || _putOnBalance != 0 || _refund != 0 || TotalCredit != 0;

        /// <summary>
        /// Gets a value indicating whether the selected credit card is expired.
        /// </summary>
        /// <value>
        /// <c>true</c> if the selected credit card is expired; otherwise, <c>false</c>.
        /// </value>
        public bool IsCardExpired => SelectedCreditCard?.IsExpired ?? false;
        
        public IList<PaymentPartDto> AvailableToRefundMerchantPaymentModels { get; set; }

        public bool PaymentPartShouldBeNegative { get; set; }

        /// <summary>
        /// Only raises change notifications for the properties, so bound values get recalculated.
        /// It does not reset any of the fields.
        /// </summary>
        public void ClearCharges()
        {
            RaisePropertiesChanged();
        }

        public decimal PaymentsMissings { get => _paymentsMissings; set => SetProperty(() => PaymentsMissings, ref _paymentsMissings, value); }

        public decimal CreditsMissing { get => _creditsMissing; set => SetProperty(() => CreditsMissing, ref _creditsMissing, value); }

        public ObservableRangeCollection<MerchantOperationResult> MerchantOperationInfo => _merchantOperationInfo;

        public bool DisallowCashOverpayment { get; set; }
        public bool DisallowCheckOverpayment { get; set; }
        public bool DisallowCreditCardOverpayment { get; set; }
        public bool DisallowGiftCardOverpayment { get; set; }
        public bool DisallowVoucherOverpayment { get; set; }
        public bool DisallowAccountOverpayment { get; set; }
    }
}
