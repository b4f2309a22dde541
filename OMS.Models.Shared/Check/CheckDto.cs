using Newtonsoft.Json;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.ChartOfAccount;
using OMS.Models.Shared.CustomerCredit;
using OMS.Models.Shared.Payment;
using OMS.Models.Shared.Warehouse;
using OMS.Shared.Common.Enums;

namespace OMS.Models.Shared.Check;

/// <summary>
/// Id fields marked JsonIgnore are left out of JSON; their matching nested objects (BankAccount,
/// ChartOfAccount, Payment, CustomerCredit, Warehouse, SourceOrder) are serialized instead.
/// </summary>
public class CheckDto : NumberDto
{
    /// <summary>Customer id</summary>
    public long? CustomerId { get; set; }

    /// <summary>Vendor id</summary>
    public long? VendorId { get; set; }

    /// <summary>Customer name</summary>
    public string? CustomerName { get; set; }

    /// <summary>Check date</summary>
    public DateTime CheckDate { get; set; }

    /// <summary>Payment due date</summary>
    public DateTime? DueDate { get; set; }

    /// <summary>Bank account id</summary>
    [JsonIgnore]
    public long? BankAccountId { get; set; }

    /// <summary>Bank account data</summary>
    public ChartOfAccountShortInfoDto? BankAccount { get; set; }
    
    /// <summary>Payment account id</summary>
    [JsonIgnore]
    public long ChartOfAccountId { get; set; }

    /// <summary>Payment account data</summary>
    public ChartOfAccountShortInfoDto? ChartOfAccount { get; set; }

    /// <summary>Amount</summary>
    public decimal Amount { get; set; }

    /// <summary>Description of check</summary>
    public string? Memo { get; set; }

    /// <summary>Check type</summary>
    public RefundType Type { get; set; }

    /// <summary>Linked Receive payment</summary>
    [JsonIgnore]
    public long? ReceivePaymentId { get; set; }

    /// <summary>Linked receive payment data, actualy when check was created for refunding a payment</summary>
    public AvailableToRefundPayment? Payment { get; set; }

    /// <summary>CustomerCredit</summary>
    [JsonIgnore]
    public long? CustomerCreditId { get; set; }

    /// <summary>CustomerCredit data</summary>
    public CustomerCreditListItemDto? CustomerCredit { get; set; }

    /// <summary>Related customer credid id</summary>
    public long? RelatedCustomerCreditId { get; set; }

    /// <summary>Related merchant payment</summary>
    public long? MerchantPaymentId { get; set; }

    /// <summary>MerchantTransactionID</summary>
    public string? MerchantTransactionId { get; set; }

    /// <summary>Skip sync with external file (used ACH) (used on save)</summary>
    public bool SkipSync { get; set; }

    /// <summary>Marked as deleted since it belongs to some sychronization process and can't be physically deleted</summary>
    public bool IsDeleted { get; set; }

    /// <summary>Id of process payment</summary>
    public long? PaymentWarehouseId { get; set; }

    /// <summary>Warehouse id</summary>
    [JsonIgnore]
    public long? WarehouseId { get; set; }

    /// <summary>Warehouse data</summary>
    public WarehouseDto? Warehouse { get; set; }

    /// <summary>PayOut id</summary>
    public long? PayOutId { get; set; }

    /// <summary>Do not charge merchant</summary>
    public bool DoNotChargeMerchant { get; set; }

    /// <summary>Source of check</summary> 
    [JsonIgnore]
    public BusinessObjectType SourceType { get; set; }

    /// <summary>Source of check id</summary>
    [JsonIgnore]
    public long? SourceId { get; set; }

    /// <summary>Source of check number</summary>
    [JsonIgnore]
    public string? SourceNumber { get; set; }

    /// <summary>Source of check data</summary>
    public NameDto? SourceOrder { get; set; }

    /// <summary>Credit card credit receive payment id</summary>
    public long? CreditCardCreditReceivePaymentId { get; set; }
}
