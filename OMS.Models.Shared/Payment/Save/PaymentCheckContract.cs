namespace OMS.Models.Shared.Payment.Save
{
    /// <summary>
    /// Check tender line: the same fields as a cash line, the check number being the one that
    /// matters.
    /// </summary>
    public class PaymentCheckContract : PaymentCashContract
    {
    }
}
