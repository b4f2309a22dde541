using System;

namespace OMS.Utils;

/// <summary>
/// Checks on numbers and enum values.
/// </summary>
public static class ValueExtensions
{
    public static bool GreaterThanZero(this decimal? value) => value > 0;

    public static bool GreaterThanZero(this long? value) => value > 0;

    /// <summary>
    /// The number behind the enum value.
    /// </summary>
    public static int GetIntValue(this Enum value) => Convert.ToInt32(value);
}
