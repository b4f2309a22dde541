/*
 * One line of a deposit: its date, a vendor or customer and a source account, each by nullable id
 * and name, then payment method, memo, amount and document name.
 */
using OMS.Shared.Common.Enums;

namespace OMS.Models.Shared.ChartOfAccount;

public class DepositItemDto
{
    public long? Id { get; set; }

    public DateTime? Date { get; set; }

    public long? VendorId { get; set; }

    public string VendorName { get; set; }

    public long? CustomerId { get; set; }

    public string CustomerName { get; set; }

    public long? ChartOfAccountFromId { get; set; }

    public string ChartOfAccountFromName { get; set; }

    public PaymentMethodType PaymentMethod { get; set; }

    public string Memo { get; set; }

    public decimal Amount { get; set; }
    
    public string? DocumentName { get; set; }
}
