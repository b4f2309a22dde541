/*
 * Check row in payout details: number, memo and amount, linked to a customer or vendor by nullable
 * id and name.
 */
using OMS.Models.Shared.Base;

namespace OMS.Models.Shared.CashRegister;

public class PayoutDetailsRegisterCheckDto : BaseDto
{
    public string Number { get; set; }

    public string Memo { get; set; }

    public decimal Amount { get; set; }

    public long? CustomerId { get; set; }

    public string CustomerName { get; set; }

    public long? VendorId { get; set; }

    public string VendorName { get; set; }
}
