/*
 * Sets how many item pictures a report page shows. Each value equals its picture count, from One
 * (1) to Six (6), and None is 0 with an empty label.
 */
using System.ComponentModel;

namespace OMS.Shared.Common.Enums.Reports
{
    public enum ReportItemsPicturesPerPage
    {
        [Description("")]
        None = 0,
        [Description("1 picture")]
        One = 1,
        [Description("2 pictures")]
        Two = 2,
        [Description("3 pictures")]
        Three = 3,
        [Description("4 pictures")]
        Four = 4,
        [Description("5 pictures")]
        Five = 5,
        [Description("6 pictures")]
        Six = 6
    }
}
