using OMS.Models.Shared.Base;
using OMS.Models.Shared.ChartOfAccount;
using OMS.Shared.Common.Enums;

namespace OMS.Models.Shared.Check.Save;

/// <summary>
/// Save contract carries plain ids rather than nested objects; ChartOfAccountId is nullable here
/// while CheckDto's is not.
/// </summary>
public class AddCheckContract : NumberDto
{
    /// <summary>Customer id</summary>
    public long? CustomerId { get; set; }
    
    /// <summary>Vendor id</summary>
    public long? VendorId { get; set; }
    
    /// <summary>Check date</summary>
    public DateTime CheckDate { get; set; }
    
    /// <summary>Payment due date</summary>
    public DateTime? DueDate { get; set; }
    
    /// <summary>Bank account id</summary>
    public long? BankAccountId { get; set; }
    
    /// <summary>Payment account id</summary>
    public long? ChartOfAccountId { get; set; }
    
    /// <summary>Amount</summary>
    public decimal Amount { get; set; }
    
    /// <summary>Description of check</summary>
    public string? Memo { get; set; }
    
    /// <summary>Check type</summary>
    public RefundType Type { get; set; }
    
    /// <summary>Linked Receive payment</summary>
    public long? ReceivePaymentId { get; set; }
    
    /// <summary>CustomerCredit</summary>
    public long? CustomerCreditId { get; set; }
    
    /// <summary>MerchantTransactionID</summary>
    public string? MerchantTransactionId { get; set; }
}
