/*
 * Minimal check projection: the base DTO fields plus the check's amount and refund type.
 */
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Enums;

namespace OMS.Models.Shared.Check;

public class CheckShortDto : BaseDto
{
    /// <summary>Amount</summary>
    public decimal Amount { get; set; }

    /// <summary>Check type</summary>
    public RefundType Type { get; set; }
}
