/*
 * Carries a credit amount with a memo and the kind of business object it comes from, plus the
 * identity inherited from BaseDto.
 */
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Enums;

namespace OMS.Models.Shared.Payment;

public class AppliedCreditAmount : BaseDto
{
    public BusinessObjectType SourceType { get; set; }

    public decimal Amount { get; set; }

    public string Memo { get; set; }
}
