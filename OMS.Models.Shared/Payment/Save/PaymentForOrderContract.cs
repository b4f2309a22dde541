/*
 * Carries a payment for an order or owner, split into cash, gift card, voucher, check and card
 * parts, with applied credits, write-offs, checks and accounting targets. Three methods derive
 * figures from the part arrays: GetTotalAmount sums every part, GetNewPaymentAmount sums only
 * parts with no Id and nets card fees, and GetPaymentPartsCount counts how many kinds of part are
 * present. Each method treats a null array as adding nothing.
 */
using System.Collections.Generic;
using System.Linq;
using OMS.Models.Shared.Check.Save;
using OMS.Shared.Common.Enums;

namespace OMS.Models.Shared.Payment.Save
{
    public class PaymentForOrderContract
    {
        public long? Id { get; set; }

        public BusinessObjectType? PaymentType { get; set; }

        public bool Received { get; set; }

        public long? OwnerId { get; set; }

        public bool WithCashBack { get; set; }

        public bool PayOpenInvoices { get; set; }

        public IList<AppliedCreditAmount> CreditAmounts { get; set; }

        public System.DateTime PaymentDate { get; set; }

        public string Memo { get; set; }

        public PaymentCashContract[] InCash { get; set; }

        public PaymentGiftCardContract[] ByGiftCards { get; set; }

        public PaymentVoucherContract[] ByVouchers { get; set; }

        public PaymentCheckContract[] ByChecks { get; set; }

        public PaymentCreditCardContract[] ByCards { get; set; }

        public IList<PaymentAmountModel> Amounts { get; set; }

        public IList<AddCheckContract> Checks { get; set; }

        public long? WriteOfChartOfAccountId { get; set; }

        public decimal? WriteOffAmount { get; set; }

        public IList<WriteOffModel> OldWriteOffs { get; set; }

        public long? VendorCreditCardChartOfAccountId { get; set; }

        public long? BankAccountId { get; set; }

        public bool IsDepositedPayment { get; set; }

        public long? SalesRepresentativeId { get; set; }

        public long? SaleOrderId { get; set; }

        public long? AccountingChartOfAccountId { get; set; }

        public long? WarehouseId { get; set; }

        public bool SkipChargeFeeUnlinkInvoice { get; set; }

        public bool ContainsSplit { get; set; }

        public bool SkipCashRegister { get; set; }

        public bool TrySendEmail { get; set; }

        /// <summary>
        /// Adds Amount across all five part arrays and, when withCredit is true, the applied credit
        /// amounts too; a null array adds 0 through the ?? fallback. Example: cash 50 and a card 30
        /// with credits 20 gives 80, or 100 with withCredit set.
        /// </summary>
        public decimal GetTotalAmount(bool withCredit)
        {
            decimal totalAmount = 0;

            totalAmount += InCash?.Sum(x => x.Amount) ?? 0m;

            totalAmount += ByGiftCards?.Sum(x => x.Amount) ?? 0m;

            totalAmount += ByVouchers?.Sum(x => x.Amount) ?? 0m;

            totalAmount += ByChecks?.Sum(x => x.Amount) ?? 0m;

            totalAmount += ByCards?.Sum(x => x.Amount) ?? 0m;

            if (withCredit)
            {
                totalAmount += CreditAmounts?.Sum(x => x.Amount) ?? 0m;
            }
            
            return totalAmount;
        }

        /// <summary>
        /// Sums only parts whose Id is null, and leaves out credits; card parts count Amount minus
        /// CreditCardChargeAmount, with a null fee counting as 0. Example: a cash part with an Id
        /// of 40, a cash part without one of 10, and a new card of 105 with fee 5 give 10 + 100 =
        /// 110.
        /// </summary>
        public decimal GetNewPaymentAmount()
        {
            decimal totalAmount = 0;

            totalAmount += this.InCash?.Where(x => x.Id == null).Sum(x => x.Amount) ?? 0m;

            totalAmount += this.ByGiftCards?.Where(x => x.Id == null).Sum(x => x.Amount) ?? 0m;

            totalAmount += this.ByVouchers?.Where(x => x.Id == null).Sum(x => x.Amount) ?? 0m;

            totalAmount += this.ByChecks?.Where(x => x.Id == null).Sum(x => x.Amount) ?? 0m;

            totalAmount += this.ByCards?.Where(x => x.Id == null).Sum(x => x.Amount - (x.CreditCardChargeAmount ?? 0)) ?? 0m;

            return totalAmount;
        }

        /// <summary>
        /// Counts kinds of part, not parts: each non-empty array adds one, so two checks and one
        /// card give 2; null or empty arrays add 0, and credits are not counted.
        /// </summary>
        public int GetPaymentPartsCount()
        {
            int count = 0;

            if (this.InCash?.Length > 0)
            {
                count++;
            }

            if (this.ByGiftCards?.Length > 0)
            {
                count++;
            }

            if (this.ByVouchers?.Length > 0)
            {
                count++;
            }

            if (this.ByChecks?.Length > 0)
            {
                count++;
            }

            if (this.ByCards?.Length > 0)
            {
                count++;
            }

            return count;
        }
    }
}
