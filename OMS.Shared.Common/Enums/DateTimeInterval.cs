/*
 * Picks a daily, weekly or monthly interval; None is -1 with an empty Name, so Daily takes zero.
 */
using System.ComponentModel.DataAnnotations;
using OMS.Shared.Common.Attributes;

namespace OMS.Shared.Common.Enums;
public enum DateTimeInterval
{
    [Name("")]
    None = -1,
    [Name("Daily")]
    Daily = 0,
    [Name("Weekly")]
    Weekly = 1,
    [Name("Monthly")]
    Monthly = 2,

}
