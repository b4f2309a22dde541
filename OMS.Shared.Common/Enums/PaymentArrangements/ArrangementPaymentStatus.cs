/*
 * Payment statuses in an arrangement, 0 to 6; numbering differs from
 * PaymentArrangementInstallmentStatus, where Paid is 1 rather than 4, so the two cannot be
 * converted by number.
 */
using System.ComponentModel;

namespace OMS.Shared.Common.Enums.PaymentArrangements;

public enum ArrangementPaymentStatus
{
    [Description("Scheduled")]
    Scheduled = 0,
    [Description("Open")]
    Open = 1,
    [Description("Late")]
    Late = 2,
    [Description("Partially Paid")]
    PartiallyPaid = 3,
    [Description("Paid")]
    Paid = 4,
    [Description("Declined")]
    Declined = 5,
    [Description("Skipped")]
    Skipped = 6
}
