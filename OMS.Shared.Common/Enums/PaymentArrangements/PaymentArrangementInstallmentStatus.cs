/*
 * Installment statuses numbered 0 to 5; there is no Open, and shared names such as Paid and
 * Skipped carry different numbers than in ArrangementPaymentStatus.
 */
using System.ComponentModel;

namespace OMS.Shared.Common.Enums.PaymentArrangements;

public enum PaymentArrangementInstallmentStatus
{
    [Description("Scheduled")]
    Scheduled = 0,
    [Description("Paid")]
    Paid = 1,
    [Description("Late")]
    Late = 2,
    [Description("Skipped")]
    Skipped = 3,
    [Description("Partially Paid")]
    PartiallyPaid = 4,
    [Description("Declined")]
    Declined = 5
}
