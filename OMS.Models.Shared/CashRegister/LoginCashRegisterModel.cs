/*
 * Register to log into, with an optional opening balance.
 */
namespace OMS.Models.Shared.CashRegister;

public class LoginCashRegisterModel
{
    public long CashRegisterId { get; set; }

    public decimal? OpenBalance { get; set; }
}
