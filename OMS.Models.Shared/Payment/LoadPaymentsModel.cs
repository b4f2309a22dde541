/*
 * Query for loading payments, filtered by an optional vendor, order ids, or one payment of a given
 * type. Switches control whether splits and refunds are included and whether change calculation is
 * skipped.
 */
using OMS.Shared.Common.Enums;
using System.Collections.Generic;

namespace OMS.Models.Shared.Payment;

public class LoadPaymentsModel
{
    public long? VendorId { get; set; }

    public IList<long> OrderIds { get; set; }

    public long? PaymentId { get; set; }

    public BusinessObjectType? PaymentType { get; set; }

    public bool WithSplits { get; set; }

    public bool NotCalculateGiveChange { get; set; }

    public bool WithRefund { get; set; }
}
