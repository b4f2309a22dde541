/*
 * Picks whether a printed label shows the amount, the date, both or neither.
 */
using System.ComponentModel;
using OMS.Shared.Common.Attributes;

namespace OMS.Shared.Common.Enums
{
    /// <summary>
    /// Values read as two bits, where 1 adds the amount and 2 adds the date, so WithAmountAndDate
    /// is 3 = 1 + 2; the enum carries no Flags attribute.
    /// </summary>
    public enum LabelPrintType
    {
        //0 - without Amount and date
        [Name("Without Amount & Date")]
        [Description("Without Amount & Date")]
        WithoutAmountAndDate = 0,

        //1 - with amount
        [Name("With Amount")]
        [Description("With Amount")]
        WithAmount = 1,

        //2 - With  date
        [Name("With Date")]
        [Description("With Date")]
        WithDate = 2,

        //3 - with amount and date
        [Name("With Amount & Date")]
        [Description("With Amount & Date")]
        WithAmountAndDate = 3,
    }
}
