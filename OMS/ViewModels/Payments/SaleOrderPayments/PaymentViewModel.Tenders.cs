/*
 * Exposes the tender collections of a sale-order payment screen and computes running totals from
 * them. The collections are cash, cards, checks, gift cards, vouchers, on-account entries,
 * customer credits and split payments. Most totals depend on the parent's CanRemovePayments flag:
 * when it is set, every entry not marked UI-ignorable counts; otherwise only new entries count,
 * together with cards and checks that carry a merchant transaction id, and RealApplied is added.
 * TotalApplied also removes card charges, refunds and amounts put on balance, adds write-offs, and
 * limits the result to the invoice amount. The setters for the sales rep and deposit write
 * straight into Model, so Model must be assigned before they are used.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Transactions;
using OMS.Domain.Models.Customer;
using OMS.Domain.Models.Payment;
using OMS.ECommerce.Models;
using OMS.Models.Shared.Customer.CreditCard;
using OMS.Reports.Payments;
using OMS.Utils;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Payments.Interfaces;
using OMS.ViewModels.Core.Payments.Interfaces.PaymentParts;
using OMS.Models.Shared;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Dictionaries.SaleRep;
using OMS.Models.Shared.Payment;
using OMS.Domain.Models.Orders;
using OMS.ViewModels.Core.Payments;
using OMS.Client.Data;
using OMS.Managers;
using OMS.Reports;
using OMS.Resources;
using OMS.Domain.Models.Invoice;
using OMS.ViewModels.Invoice.BulkPayments;

namespace OMS.ViewModels.Payments.SaleOrderPayments
{
    public partial class PaymentViewModel : EditViewModel<ReceivePaymentModel>, IPaymentViewModel
    {
        /// <summary>
        /// Counts every cash entry, including UI-ignorable ones, unlike the totals below.
        /// </summary>
        public bool ContainsCash => Cash.Count > 0;

        /// <summary>
        /// False when the credit view model has no applied amount or an amount of zero or less.
        /// </summary>
        public bool ContainsCredits
        {
            get
            {
                return CreditPaymentsViewModel.AmountApplied.HasValue && CreditPaymentsViewModel.AmountApplied.Value > 0;
            }
        }

        public IList<CheckModel> CheckRefunds { get; set; }



        /// <summary>
        /// The value is stored negated, so setting 10 stores -10 in _refund and reading returns 10.
        /// Because TotalApplied subtracts _refund, a refund of 10 raises that total by 10.
        /// </summary>
        public decimal Refund
        {
            get
            {
                return -_refund;
            }
            set
            {
                SetProperty(() => Refund, ref _refund, -value);
            }
        }

        public ICollectionView CardsView { get; }

        public ObservableRangeCollection<IPaymentCreditCardViewModel> Cards
        {
            get
            {
                return _cards;
            }
            set
            {
                SetProperty(() => Cards, ref _cards, value);
            }
        }

        public ICollectionView ChecksView { get; }

        public ObservableRangeCollection<IPaymentCheckViewModel> Checks
        {
            get
            {
                return _checks;
            }
            set
            {
                SetProperty(() => Checks, ref _checks, value);
            }
        }

        public ObservableRangeCollection<IPaymentOnAccountViewModel> OnAccounts
        {
            get
            {
                return _onAccounts;
            }
            set
            {
                SetProperty(() => OnAccounts, ref _onAccounts, value);
            }
        }

        /// <summary>
        /// Has no setter, so bindings see only in-place changes to this collection.
        /// </summary>
        public ObservableRangeCollection<IFreePaymentViewModel> ApplyedCredits
        {
            get
            {
                return _applyedCredits;
            }
        }

        public ICollectionView CashView { get; }

        public ObservableRangeCollection<IPaymentCashViewModel> Cash
        {
            get
            {
                return _cash;
            }
            set
            {
                SetProperty(() => Cash, ref _cash, value);
            }
        }

        public ObservableRangeCollection<IPaymentGiftCardViewModel> GiftCards
        {
            get
            {
                return _giftCards;
            }
            set
            {
                SetProperty(() => GiftCards, ref _giftCards, value);
            }
        }

        public ObservableRangeCollection<IPaymentVoucherViewModel> Vouchers
        {
            get
            {
                return _vouchers;
            }
            set
            {
                SetProperty(() => Vouchers, ref _vouchers, value);
            }
        }
        public ObservableRangeCollection<PaymentOwnerCreditModel> CustomerCredits
        {
            get
            {
                return _customerCredits;
            }
        }

        /// <summary>
        /// Checked through the ActionRule attribute, which names its validation action by string;
        /// the message is the error text for that rule.
        /// </summary>
        [ActionRule(Action = "IsCreditCardCardExpired", ErrorMessage = "Credit Card was expired")]
        public CustomerCreditCardDto SelectedCreditCard
        {
            get
            {
                return _selectedCreditCard;
            }
            set
            {
                SetProperty(() => SelectedCreditCard, ref _selectedCreditCard, value);
            }
        }

        public ObservableRangeCollection<SalesRepresentativeDto> SalesReps
        {
            get
            {
                return _salesReps;
            }
            set
            {
                SetProperty(() => SalesReps, ref _salesReps, value);
            }
        }

        /// <summary>
        /// Reads and writes Model.SalesRepresentative; returns null while no model is loaded.
        /// </summary>
        public SalesRepresentativeDto SelectedSalesRep
        {
            get
            {
                return Model?.SalesRepresentative;
            }
            set
            {
                SetProperty(() => SelectedSalesRep, () => Model.SalesRepresentative, Model, value);
            }
        }

        public NameDto Deposit
        {
            get
            {
                return Model?.Deposit;
            }
            set
            {
                Model.Deposit = value;
            }
        }

        public ObservableRangeCollection<CustomerCreditCardDto> CustomerCreditCards
        {
            get
            {
                return _customerCreditCards;
            }
            set
            {
                SetProperty(() => CustomerCreditCards, ref _customerCreditCards, value);
            }
        }

        public ObservableRangeCollection<SplitPaymentViewModel> SplitPayments
        {
            get
            {
                return _splitPayments;
            }
        }

        /// <summary>
        /// Adds the credit view model's applied amount to RealCash, with a missing amount counted
        /// as 0.
        /// </summary>
        public decimal NewTotal
        {
            get
            {
                return RealCash + CreditPaymentsViewModel.AmountApplied.GetValueOrDefault();
            }
        }



        /// <summary>
        /// When payments can be removed, every non-ignorable tender counts. Otherwise, previously
        /// saved entries are represented by RealApplied and only new ones are added. Example:
        /// RealApplied 20, a new cash entry of 50 and a saved one of 30 give 70 from these parts.
        /// </summary>
        public decimal RealCash
        {
            get
            {
                decimal total = 0;

                total += RealCashCards.Sum(x => x.Amount);

                // A missing parent is treated the same as a parent that does not allow removal.
                if ((ParentViewModel?.CanRemovePayments ?? false))
                {
                    total += Cash.Where(x => !x.UIIgnorable).Sum(x => x.Amount);

                    total += Checks.Where(x => !x.UIIgnorable).Sum(x => x.Amount);

                    total += GiftCards.Where(x => !x.UIIgnorable).Sum(x => x.Amount);

                    total += Vouchers.Where(x => !x.UIIgnorable).Sum(x => x.Amount);
                }
                else
                {
                    total += RealApplied;
                    total += Cash.Where(c => c.IsNew && !c.UIIgnorable).Sum(x => x.Amount);
                    // && binds tighter than ||, so a check with a merchant transaction id counts
                    // even when it is not new or is UI-ignorable.
                    total += Checks.Where(c => c.IsNew && !c.UIIgnorable || !string.IsNullOrEmpty(c.Model.MerchantTransactionId)).Sum(x => x.Amount);
                    total += GiftCards.Where(c => c.IsNew && !c.UIIgnorable).Sum(x => x.Amount);
                    total += Vouchers.Where(c => c.IsNew && !c.UIIgnorable).Sum(x => x.Amount);
                }

                // On-account entries are added in both branches, with no new or ignorable filter.
                total += OnAccounts.Sum(x => x.Amount);

                return total;
            }
        }

        /// <summary>
        /// Sums the card charges of the same cards RealCash counts, with a missing charge counted
        /// as 0.
        /// </summary>
        public decimal RealCashCreditCardChargeAmount
        {
            get
            {
                decimal total = RealCashCards.Sum(x => x.CreditCardChargeAmount.GetValueOrDefault());
                return total;
            }
        }

        private IEnumerable<IPaymentCreditCardViewModel> RealCashCards
        {
            get
            {
                if (ParentViewModel?.CanRemovePayments ?? false)
                {
                    return Cards.Where(x => !x.UIIgnorable);
                }
                // Uses the same precedence as the check filter: (IsNew && !UIIgnorable) || has a
                // merchant transaction id.
                return Cards.Where(c => c.IsNew && !c.UIIgnorable || !string.IsNullOrEmpty(c.Model.MerchantTransactionId));
            }
        }


        /// <summary>
        /// Customer credits count only when they are new or when the parent allows removing
        /// payments.
        /// </summary>
        public decimal TotalPayments
        {
            get
            {
                return RealCash
                       + CustomerCredits.Where(x => x.IsNew || ParentViewModel.CanRemovePayments).Sum(x => x.Amount);
            }
        }

        /// <summary>
        /// Unlike RealCash, this counts all non-ignorable tenders whether new or saved, and it also
        /// includes split payments.
        /// </summary>
        public decimal TotalApplied
        {
            get
            {
                decimal total = 0;

                total += Cash.Where(x => !x.UIIgnorable).Sum(x => x.Amount);
                total += Cards.Where(x => !x.UIIgnorable).Sum(x => x.Amount);
                total += Checks.Where(x => !x.UIIgnorable).Sum(x => x.Amount);
                total += GiftCards.Where(x => !x.UIIgnorable).Sum(x => x.Amount);
                total += Vouchers.Where(x => !x.UIIgnorable).Sum(x => x.Amount);
                total += SplitPayments.Sum(x => x.Amount);
                total += OnAccounts.Sum(x => x.Amount);
                total += CustomerCredits.Where(x => x.IsNew || ParentViewModel.CanRemovePayments).Sum(x => x.Amount);

                // This sums the charge of every card that is not UI-ignorable, like the card
                // amounts summed above.
                decimal ccChargeTotal = Cards.Where(x => !x.UIIgnorable && x.CreditCardChargeAmount.HasValue).Sum(x => x.CreditCardChargeAmount.Value);

                // The card fees are kept in the total only when the grandparent view model is the
                // invoice bulk payments screen.
                if (ccChargeTotal > 0 && ParentViewModel.ParentViewModel is not InvoiceBulkPaymentsViewModel)
                {
                    // remove the cc charge from the total applied because the cc fee should not be included in this field
                    total -= ccChargeTotal;
                }

                // The credit view model may be null here, in which case nothing is added.
                total += CreditPaymentsViewModel?.AmountApplied ?? 0;
                total -= _refund;
                // Amounts put on balance are subtracted; the refund line above instead adds the
                // refund, because _refund is stored negated.
                total -= _putOnBalance;

                // Write-offs are added only when the list exists and has at least one entry.
                if (AppliedWriteOffs?.Count > 0)
                {
                    total += AppliedWriteOffAmount;
                }

                // Limits the result to the invoice amount. For example, with an invoice of 100 and
                // a total of 120 the result is 100; with an invoice of -50 and a total of -80 it
                // is -50.
                if (total > 0 && total > _invoiceAmount || total < 0 && total < _invoiceAmount)
                {
                    return _invoiceAmount;
                }

                return total;
            }
        }
    }
}
