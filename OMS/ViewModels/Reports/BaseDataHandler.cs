namespace OMS.ViewModels.Reports;

/// <summary>
/// Formats shared by the report screens when they build file names.
/// </summary>
public static class BaseDataHandler
{
    /// <summary>
    /// Date-time format safe in file names (no slashes or colons).
    /// </summary>
    public const string FileFormattedDateTime = "yyyy-MM-dd_HH-mm-ss";
}
