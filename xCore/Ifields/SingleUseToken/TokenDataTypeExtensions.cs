/*
 * Tells the version 2 parser how many type-specific segments follow the data type: two for
 * CreditCard, none otherwise.
 */
using System.Runtime.CompilerServices;

namespace xCore.Ifields.SingleUseToken;

internal static class TokenDataTypeExtensions
{
    public static int ExtraDataPartsCount(this TokenDataType tokenDataType)
    {
        switch (tokenDataType)
        {
            case TokenDataType.CreditCard:
                return 2;
            default:
                return 0;
        }
    }
}
