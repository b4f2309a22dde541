/*
 * One row of the payment by customer detail report. A row records its BusinessObjectType and
 * payment number, the applied and total amounts, and an optional tax split. It also names the
 * customer, sales rep and warehouse, with optional links to an invoice, check, customer credit and
 * received payment. Card, merchant, cash register, provider and application fields complete the
 * row.
 */
using System;
using Newtonsoft.Json;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.CashRegister.Report;
using OMS.Models.Shared.Enums.Payment;
using OMS.Models.Shared.Payment.Merchant.Enums;
using OMS.Models.Shared.Taxes;
using OMS.Shared.Common.Enums;

namespace OMS.Models.Shared.Reports.Payment
{
    public class PaymentByCustomerDetailListItemDto : BaseDto
    {
        public BusinessObjectType Type { get; set; }

        public DateTime? PaymentDate { get; set; }

        public string PaymentNumber { get; set; }

        /// <summary>
        /// AmountApplied and TotalPaymentAmount are non-nullable. TaxAmount and
        /// PaymentWithoutTaxAmount stay null when never set.
        /// </summary>
        public decimal AmountApplied { get; set; }

        public decimal TotalPaymentAmount { get; set; }

        public decimal? TaxAmount { get; set; }

        public decimal? PaymentWithoutTaxAmount { get; set; }

        public long CustomerId { get; set; }

        public string CustomerName { get; set; }

        public long? SalesRepId { get; set; }

        public string SalesRepName { get; set; }

        public long WarehouseId { get; set; }

        public string WarehouseName { get; set; }

        public PaymentType PaymentType { get; set; }

        /// <summary>
        /// The invoice, check, customer credit and received payment links are each nullable, so a
        /// row may carry any subset of them.
        /// </summary>
        public long? InvoiceId { get; set; }

        public string InvoiceNumber { get; set; }

        public DateTime? OrderDate { get; set; }

        public long? CheckId { get; set; }

        public string CheckNumber { get; set; }

        public DateTime? CheckDate { get; set; }

        public long? CustomerCreditId { get; set; }

        public string CustomerCreditNumber { get; set; }

        public long? ReceivePaymentId { get; set; }

        public string ReceivePaymentNumber { get; set; }

        public decimal? ProformaAmount { get; set; }

        public bool ProformaPayment { get; set; }

        public decimal? OrderAmount { get; set; }

        /// <summary>
        /// CardType, Charge, CashRegisterStatus, Status, ProviderType and ApplicationType are
        /// non-nullable enums, so an unset one holds the enum's zero value rather than null.
        /// PaymentsSummaryListItemDto makes Charge nullable instead.
        /// </summary>
        public CreditCardTypes CardType { get; set; }

        public string NumberOfPayment { get; set; }

        public string AuthCode { get; set; }

        public MerchantPaymentType Charge { get; set; }

        public string CardName { get; set; }

        public string CashRegisterName { get; set; }

        public CloseCashRegisterStatus CashRegisterStatus { get; set; }

        public MerchantTransactionStatus Status { get; set; }

        public PaymentProviderType ProviderType { get; set; }

        public ApplicationType ApplicationType { get; set; }

        public bool Received { get; set; }

        /// <summary>
        /// TaxItemId is left out of Newtonsoft JSON, while the TaxItem object is written. Nothing
        /// in this class loads TaxItem from TaxItemId.
        /// </summary>
        [JsonIgnore]
        public long? TaxItemId { get; set; }

        public TaxItemDto TaxItem { get; set; }

        public bool MultipleTaxes { get; set; }
    }
}
