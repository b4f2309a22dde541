namespace OMS.Shared.Common.Enums;

/// <summary>
/// Texts that stand for an empty choice in a field.
/// </summary>
public static class Separators
{
    /// <summary>
    /// Not applicable.
    /// </summary>
    public const string NA = "N/A";
}
