/*
 * One check counted at a register close, with its number, amount and a not-found flag; ToString
 * gives the check number.
 */
using OMS.Models.Shared.Base;

namespace OMS.Models.Shared.CashRegister;

public class CloseCashRegisterCheckDto : BaseDto
{
    public string CheckNumber { get; set; }

    public decimal Amount { get; set; }

    public bool IsNotFound { get; set; }

    public override string ToString()
    {
        return CheckNumber;
    }
}
