/*
 * Kinds of data a single-use token can stand for, with Unknown first.
 */
namespace xCore.Ifields.SingleUseToken
{
    public enum TokenDataType
    {
        Unknown,
        CreditCard,
        Cvv,
        CheckingAccount
    }
}
