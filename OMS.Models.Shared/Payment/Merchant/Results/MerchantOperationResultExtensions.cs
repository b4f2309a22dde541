/*
 * Checks whether a merchant result's external message is one of a fixed list of known error texts.
 */
using System.Collections.Generic;
using System.Linq;

namespace OMS.Models.Shared.Payment.Merchant.Results;

public static class MerchantOperationResultExtensions
{
    /// <summary>
    /// Entries must match the whole message, ignoring case, so 'enter expiration date' counts but a
    /// longer message that contains it does not.
    /// </summary>
    private static readonly IList<string> KnownErrors = new List<string> { "Enter Expiration Date" };

    public static bool IsKnownExternalMessage(this MerchantOperationResult result)
    {
        // Null or empty messages are never known.
        if (string.IsNullOrEmpty(result.ExternalMessage))
        {
            return false;
        }

        return KnownErrors.FirstOrDefault(x => x.Equals(result.ExternalMessage, StringComparison.OrdinalIgnoreCase))
               != null;
    }
}
