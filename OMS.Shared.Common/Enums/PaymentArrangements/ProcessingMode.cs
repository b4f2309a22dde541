/*
 * Whether arrangement payments are processed automatically or manually on the arranged date.
 */
using System.ComponentModel;

namespace OMS.Shared.Common.Enums.PaymentArrangements;

public enum ProcessingMode
{
    [Description("Automatic on arranged date")]
    AutomaticOnDate = 0,
    [Description("Manual on arranged date")]
    ManualOnDate = 1
}
