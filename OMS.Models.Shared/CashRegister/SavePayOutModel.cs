/*
 * Request to save a register pay-out: source register, target account, an optional customer with
 * its CustomerType, a reason, an amount and an optional CheckDto.
 */
using OMS.Models.Shared.Check;
using OMS.Models.Shared.Enums.Customer;

namespace OMS.Models.Shared.CashRegister;

public class SavePayOutModel
{
    public long CashRegisterId { get; set; }

    public long TargetAccountId { get; set; }

    public long? CustomerId { get; set; }

    public CustomerType CustomerType { get; set; }

    public string Reason { get; set; }

    public decimal Amount { get; set; }

    public CheckDto? CheckDto { get; set; }
}
