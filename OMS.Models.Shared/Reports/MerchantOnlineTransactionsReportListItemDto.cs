/*
 * Describes one row of the merchant online transactions report: the customer, the linked payment,
 * card or ACH details, batch and reference numbers, processing and settlement data, and the orders
 * and documents the payment is applied to. Every member is a plain settable property except
 * CanOpenDocument, which is worked out from Orders each time it is read.
 */
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.Enums.Payment;
using OMS.Models.Shared.Payment.Merchant.Enums;
using OMS.Shared.Common.Enums.Payment;

namespace OMS.Models.Shared.Reports;

public class MerchantOnlineTransactionsReportListItemDto
{
    public string CustomerName { get; set; }
    
    public long? CustomerId { get; set; }
    public CustomerShortDto Customer { get; set; }
    
    public long? PaymentId { get; set; }
    public string PaymentNumber { get; set; }
    public decimal? PaymentAmount { get; set; }

    public MerchantTransactionCommands Command { get; set; }
    public MerchantPaymentType MerchantPaymentType { get; set; }
    public DateTime CreateDate { get; set; }

    public string AuthCode { get; set; }

    public string NameOnCard { get; set; }
    public CreditCardTypes CardType { get; set; }
    public bool IsAch { get; set; }
    public string MaskedCreditCardNumber { get; set; }

    public string Batch { get; set; }
    public string RefNum { get; set; }

    public List<NameDto> Orders { get; set; }

    public DateTime? PaymentDate { get; set; }
    public MerchantTransactionProcessingType ProcessedType { get; set; }

    public string SoftwareName { get; set; }

    public DateTime? SettledDate { get; set; }

    public string AccessSettingId { get; set; }


    /// <summary>
    /// True only when Orders is non-null and holds at least one entry whose Id is not null; a null
    /// or empty list gives false.
    /// </summary>
    public bool CanOpenDocument => Orders?.Any(order => order.Id != null) ?? false;
    
    public List<NameDto> AppliedTo { get; set; }

    public ReceivePaymentDepositStatus DepositStatus { get; set; }
}
