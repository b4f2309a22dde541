/*
 * Lists the kinds of quantity a unit of measure can describe, from 0 to 7. Each value carries a
 * System.ComponentModel Description attribute whose text gives example units.
 */
using System.ComponentModel;

namespace OMS.UnitOfMeasure.Models.Enums;

public enum UnitOfMeasureType
{
    /// <summary>
    /// None is 0, the default for an unset enum field, and its description is empty.
    /// </summary>
    [Description("")]
    None = 0,
    [Description("Count (each, box, case, dozen, etc.)")]
    Count = 1,
    [Description("Length (inch, foot, yard, meter, etc.)")]
    Length = 2,
    [Description("Weight (ounce, pound, kilogram, etc.)")]
    Weight = 3,
    [Description("Volume (quart, gallon, cubic yard, liter, etc.)")]
    Volume = 4,
    [Description("Area (square foot, acre, square meter, etc.)")]
    Area = 5,
    [Description("Time (minute, hour, day, etc.)")]
    Time = 6,

    [Description("Fee")]
    Fee = 7
}
