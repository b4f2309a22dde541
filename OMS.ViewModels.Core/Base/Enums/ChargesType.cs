/*
 * Charge kinds, numbered 0 (None) to 3 (PutOnBalance) in declaration order.
 */
namespace OMS.ViewModels.Core.Base.Enums
{
    public enum ChargesType
    {
        None,
        Credit,
        Refund,
        PutOnBalance,
    }
}
