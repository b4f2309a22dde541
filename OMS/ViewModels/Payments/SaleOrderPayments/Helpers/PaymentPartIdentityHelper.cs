/*
 * Removes duplicate payment parts by unique identifier. LogicalKeysOf builds the set of non-empty
 * identifiers from existing parts, and ShouldAppendPart checks each new part against that set and
 * adds its key as it goes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using OMS.Domain.Models.Payment;

namespace OMS.ViewModels.Payments.SaleOrderPayments.Helpers;

public class PaymentPartIdentityHelper
{
    public HashSet<Guid> LogicalKeysOf(IEnumerable<PaymentBaseModel>? parts)
    {
        if (parts == null)
        {
            return new HashSet<Guid>();
        }

        return new HashSet<Guid>(
            parts
                .Where(x => x != null && x.UniqueIdentifier != Guid.Empty)
                .Select(x => x.UniqueIdentifier));
    }

    public bool ShouldAppendPart(HashSet<Guid>? existingKeys, PaymentBaseModel? part)
    {
        if (part == null || part.UniqueIdentifier == Guid.Empty)
        {
            // Parts with no identifier cannot be matched, so they are always appended.
            return true;
        }

        // HashSet.Add returns false for a key already present. A second part with the same
        // identifier is rejected, and a null set accepts every part.
        return existingKeys == null || existingKeys.Add(part.UniqueIdentifier);
    }
}
