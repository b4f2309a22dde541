/*
 * Holds a received payment as a whole. Its tenders sit in separate lists by kind, next to applied
 * credits and write-offs, refunds, merchant status, journal and deposit flags, and links to
 * warehouse, order and accounts. Two totals are computed from the tender lists on each read and
 * never stored: Amount and SavedAndProcessedAmount. SetPaymentDate pushes one date onto several
 * tender kinds, and FullWriteOffPayment tells whether the payment is nothing but a write-off. Any
 * list may be null, and the totals and methods check for that before reading it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.ChartOfAccount;
using OMS.Models.Shared.Dictionaries.SaleRep;
using OMS.Models.Shared.Payment;
using OMS.Models.Shared.Payment.Merchant.Enums;
using OMS.Models.Shared.Payment.Merchant.Results;
using OMS.Models.Shared.Check;
using PaymentType = OMS.Shared.Common.Enums.PaymentType;
using OMS.Shared.Common.Enums;
namespace OMS.Domain.Models.Payment
{
    public class ReceivePaymentModel : IdModel
    {
        #region Properties
        public string Number { get; set; }
        public bool Received { get; set; }
        /// <summary>
        /// Summed afresh on each read over ByCards, InCash, WithChecks, ByGiftCards and ByVouchers,
        /// where a null list adds 0. Customer credits, split parts and write-offs are not included.
        /// Example: a card of 100 and cash of 25.50 give 125.50.
        /// </summary>
        public decimal Amount
        {
            get
            {
                decimal amount = 0;

                if (ByCards != null)
                {
                    amount += ByCards.Sum(x => x.Amount);
                }

                if (InCash != null)
                {
                    amount += InCash.Sum(x => x.Amount);
                }

                if (WithChecks != null)
                {
                    amount += WithChecks.Sum(x => x.Amount);
                }

                if (ByGiftCards != null)
                {
                    amount += ByGiftCards.Sum(x => x.Amount);
                }

                if (ByVouchers != null)
                {
                    amount += ByVouchers.Sum(x => x.Amount);
                }

                return amount;
            }
        }
        /// <summary>
        /// Counts only tenders that already have an Id, and only cards, cash and checks; gift cards
        /// and vouchers are left out even when saved. Example: a saved card of 100, unsaved cash of
        /// 20 and a saved check of 30 give 130.
        /// </summary>
        public decimal SavedAndProcessedAmount
        {
            get
            {
                decimal amount = 0;

                if (ByCards != null)
                {
                    amount += ByCards.Where(x => x.Id.HasValue).Sum(x => x.Amount);
                }

                if (InCash != null)
                {
                    amount += InCash.Where(x => x.Id.HasValue).Sum(x => x.Amount);
                }

                if (WithChecks != null)
                {
                    amount += WithChecks.Where(x => x.Id.HasValue).Sum(x => x.Amount);
                }
                return amount;
            }
        }
        /// <summary>
        /// Set from outside; nothing in this class ties it to the computed Amount.
        /// </summary>
        public decimal RealAmount { get; set; }
        public bool WithCashBack { get; set; }
        public bool PayOpenInvoices { get; set; }
        public DateTime? PaymentDate { get; set; }
        public SalesRepresentativeDto SalesRepresentative { get; set; }

        public decimal? CreditAmount { get; set; }
        public IList<AppliedCreditAmountModel> CreditAmounts { get; set; }
        public decimal Refund { get; set; }
        public decimal PutOnBalance { get; set; }

        public string Memo { get; set; }

        /// <summary>
        /// The totals read these lists on each access, so adding or removing a tender changes
        /// Amount immediately.
        /// </summary>
        public IList<PaymentCreditCardModel> ByCards { get; set; }
        public IList<PaymentCashModel> InCash { get; set; }
        public IList<PaymentGiftCardModel> ByGiftCards { get; set; }
        public IList<PaymentVoucherModel> ByVouchers { get; set; }
        public IList<PaymentCheckModel> WithChecks { get; set; }
        public IList<PaymentOwnerCreditModel> CustomerCredits { get; set; }
        public IList<ReceivePaymentTransactionModel> Transactions { get; set; }

        public IList<CheckModel> CheckRefunds { get; set; }

        #region WriteOff
        public ChartOfAccountShortInfoDto WriteOffChartOfAccount { get; set; }
        public ChartOfAccountShortInfoDto VendorCreditsChartOfAccount { get; set; }
        public decimal WriteOffAmount { get; set; }
        public IList<AppliedWriteOffModel> WriteOffAmounts { get; set; }
        #endregion

        #region SplitPayment

        /// <summary>
        /// Split parts stop FullWriteOffPayment from returning true but are not summed into Amount.
        /// </summary>
        public IList<PaymentSplitModel> SplitPayments { get; set; }
        public IList<AppliedCreditPaymentModel> UsedByCreditPayments { get; set; }

        #endregion

        #region Merchant

        public bool CanShowMerchantPayment { get; set; }
        public MerchantTransactionStatus MerchantPaymentStatus { get; set; }
        public decimal? MerchantPaymentAmount { get; set; }
        public IList<MerchantOperationResult> MerchantTransactionInfo { get; set; }

        #endregion

        #region GL

        public bool IsJournalEntryPayment { get; set; }
        public bool IsDepositedPayment { get; set; }

        #endregion

        #region RefundAmount

        public decimal? RefundAmount { get; set; }

        #endregion

        #region checkRefunds

        public IList<NameAmountDto> SavedCheckRefunds { get; set; }

        #endregion

        #region reloadPayment

        public IList<NameDto> Documents { get; set; }
        public bool IsCustomerCreditPayment { get; set; }
        public IList<long> ReceivePaymentIds { get; set; }

        #endregion
        
        public IList<CheckModel> SaleOrderChecks { get; set; }

        public long? WarehouseId { get; set; }

        public ChartOfAccountShortInfoDto AccountingChartOfAccount { get; set; }
        
        public  ChartOfAccountShortInfoDto ChartOfAccount { get; set; }

        public NameDto CustomerDepositVendor { get; set; }

        public CheckDto VendorCheck { get; set; }

        public NameDto SaleOrder { get; set; }

        public bool SkipChargeFeeUnlinkInvoice { get; set; }

        #endregion

        public bool ContainsSplit { get; set; }

        /// <summary>
        /// Json.NET skips this property, so it is neither written nor read; a deserialized model
        /// has it null.
        /// </summary>
        [JsonIgnore]
        public decimal? SplitPaymentsAmount { get; set; }

        public bool SkipCashRegister { get; set; }

        public bool CanDelete { get; set; }
        public bool IsDeposited { get; set; }
        public NameDto Deposit { get; set; }

        #region Payment on account

        public bool SimulatePaymentEdit { get; set; }
        public bool CanCheckoutBusinessObject { get; set; }
        public BusinessObjectType BusinessObjectType { get; set; }
        public long Customer { get; set; }
        public decimal PaymentCalculatedTotalCurrency { get; set; }
        public decimal AppliedForToPayment { get; set; }
        public bool AutomaticallyApplyPaymentFromAccountToOpenInvoices { get; set; }
        public OMS.Domain.Models.MerchantPayments.MerchantPaymentInitModel MerchantPaymentInitModel { get; set; }
        public IEnumerable<PaymentTransactionAppliedModel> PaymentTransactionAppliedModels { get; set; }
        public IList<PaymentTransactionAppliedModel> PaymentTransactionAppliedModel { get; set; }
        public WarehouseModel Warehouse { get; set; }

        #endregion

        /// <summary>
        /// A null date changes nothing. Otherwise every cash, gift card, voucher and check tender
        /// gets the date, while card tenders and the model's own PaymentDate keep theirs. Example:
        /// with two cash tenders and one card, both cash dates change and the card's does not.
        /// </summary>
        public void SetPaymentDate(DateTime? date)
        {
            if (!date.HasValue)
            {
                return;
            }
            if (InCash != null)
            {
                foreach (var model in InCash)
                {
                    model.PaymentDate = date;
                }
            }
            if (ByGiftCards != null)
            {
                foreach (var model in ByGiftCards)
                {
                    model.PaymentDate = date;
                }
            }
            if (ByVouchers != null)
            {
                foreach (var model in ByVouchers)
                {
                    model.PaymentDate = date;
                }
            }
            if (WithChecks != null)
            {
                foreach (var model in WithChecks)
                {
                    model.PaymentDate = date;
                }
            }
        }
        /// <summary>
        /// Returns true only when cash, checks, cards, gift cards, vouchers and split parts are all
        /// null or empty and at least one write-off amount exists. CustomerCredits and
        /// CreditAmounts are not checked. Example: one write-off entry with every tender list null
        /// gives true; adding one cash tender gives false.
        /// </summary>
        public bool FullWriteOffPayment()
        {
            if (InCash?.Count > 0)
            {
                return false;
            }

            if (WithChecks?.Count > 0)
            {
                return false;
            }

            if (ByCards?.Count > 0)
            {
                return false;
            }

            if (ByGiftCards?.Count > 0)
            {
                return false;
            }

            if (ByVouchers?.Count > 0)
            {
                return false;
            }

            if (SplitPayments?.Count > 0)
            {
                return false;
            }
            // A payment with neither tenders nor write-offs also returns false.
            if (WriteOffAmounts == null || WriteOffAmounts.Count == 0)
            {
                return false;
            }

            return true;
        }
    }
}
