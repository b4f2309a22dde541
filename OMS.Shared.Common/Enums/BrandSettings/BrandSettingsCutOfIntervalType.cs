/*
 * Daily, weekly or monthly intervals for brand settings, valued 0, 1 and 2, with Name labels.
 */
using OMS.Shared.Common.Attributes;

namespace OMS.Shared.Common.Enums.BrandSettings
{
    public enum BrandSettingsCutOfIntervalType
    {
        [Name("Every Day")]
        Day,

        [Name("Every Week")]
        Week,

        [Name("Every Month")]
        Month,
    }
}
