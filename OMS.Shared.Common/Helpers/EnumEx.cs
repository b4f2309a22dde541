namespace OMS.Shared.Common.Helpers;

/// <summary>
/// Enum checks used by list filters and mappers.
/// </summary>
public static class EnumEx
{
    public static bool IsIn<T>(T value, params T[] values) where T : struct, Enum
    {
        return values.Contains(value);
    }

    public static bool NotIn<T>(this T value, params T[] values) where T : struct, Enum
    {
        return !IsIn(value, values);
    }

    /// <summary>
    /// Extension form for nullable values, as the view models call it: null is in none of the values.
    /// </summary>
    public static bool NotIn<T>(this T? value, params T[] values) where T : struct, Enum
    {
        return value == null || !values.Contains(value.Value);
    }

    /// <summary>
    /// Parses a name or number, ignoring case and surrounding spaces; only defined values pass.
    /// </summary>
    public static bool TryParseEx<T>(string text, out T value) where T : struct, Enum
    {
        return Enum.TryParse(text?.Trim(), true, out value) && Enum.IsDefined(value);
    }
}
