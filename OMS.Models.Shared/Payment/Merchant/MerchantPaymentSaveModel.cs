/*
 * Carries what is needed to save a merchant payment: the provider and access setting, the card or
 * ACH check, amount and memo, guest contact details, linked orders and amounts, an optional card
 * fee and deposit target, and flags that steer what happens after saving. Only the constructor and
 * one property initializer set defaults; every other member starts at its type default.
 */
using System;
using System.Collections.Generic;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Customer.CreditCard;
using OMS.Models.Shared.Payment.Merchant.Enums;
using OMS.Models.Shared.Payment.Merchant.Results;

namespace OMS.Models.Shared.Payment.Merchant
{
    public class MerchantPaymentSaveModel
    {
        public MerchantPaymentSaveModel()
        {
            // OrderInfos starts as an empty list so callers can add to it without a null check;
            // Amounts gets no such default and stays null until set.
            this.OrderInfos = new List<NameDto>();
        }

        public long? ReceivePaymentId { get; set; }

        public long? CustomerId { get; set; }

        public long? WarehouseId { get; set; }

        public PaymentProviderType ProviderType { get; set; }

        public string AccessSettingId { get; set; }

        public CustomerCreditCardDto CreditCard { get; set; }

        public MerchantAchModel Check { get; set; }

        public decimal Amount { get; set; }

        public string  Memo { get; set; }

        public bool AutomaticallyCharge { get; set; }

        /// <summary>
        /// Defaults to true, unlike the other flags here, so a new model skips the cash register
        /// unless a caller sets it to false.
        /// </summary>
        public bool SkipCashRegister { get; set; } = true;

        public string MerchantTransactionId { get; set; }

        public string CompanyName { get; set; }

        public string Email { get; set; }

        public string Phone { get; set; }

        public NameDto OrderInfo { get; set; }

        public IList<NameDto> OrderInfos { get; set; }

        public IList<PaymentAmountModel> Amounts { get; set; }

        public bool NeedChangeAmount
        {
            get;
            set;
        }

        public MerchantOperationResult DeviceOperationResult { get; set; }

        public bool SaveCreditCard { get; set; }

        public Guid? SaleOrderInternalUniqueId { get; set; }

        public DateTime? CreateDate { get; set; }

        public bool AutomaticallyApplyPaymentFromAccountToOpenInvoices { get; set; }

        #region Credit card charge

        /// <summary>
        /// Card fee given as a percent and as an amount; both are nullable, and this model keeps no
        /// link between the two.
        /// </summary>
        public decimal? CreditCardFeePercent { get; set; }

        public decimal? CreditCardFeeAmount { get; set; }

        #endregion

        #region Deposit to account

        public long? DepositToChartOfAccountId { get; set; }

        public long? DepositVendorId { get; set; }

        #endregion

        public bool PayOpenInvoices { get; set; }

        public Guid? CustomerPaymentLinkId { get; set; }

        public int? PaymentDateUtcHourOffset { get; set; }

        public bool TrySendEmail { get; set; }

        public OMS.Models.Shared.Customer.CustomerFullInfoDto Customer { get; set; }

        public MerchantPaymentType MerchantPaymentType { get; set; }
    }
}
