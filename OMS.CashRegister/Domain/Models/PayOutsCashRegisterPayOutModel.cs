namespace OMS.CashRegister.Domain.Models
{
    /// <summary>
    /// The cash register part of a payout; a new payout starts with an empty one.
    /// </summary>
    public class PayOutsCashRegisterPayOutModel
    {
    }
}
