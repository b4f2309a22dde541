/*
 * Day of the month a statement goes out: the 1st (0, the default), the 15th, or the last day,
 * which varies by month.
 */
using System.ComponentModel;

namespace OMS.Shared.Common.Enums.CollectionSettings
{
    public enum StatementSendOn
    {
        [Description("1st of month")]
        FirstOfMonth = 0,

        [Description("15th of month")]
        FifteenthOfMonth = 1,

        [Description("Last day of month")]
        LastDayOfMonth = 2
    }
}
